// Stand-in for Xam.Plugin.Media (no registry here serves it): the phone's camera and gallery.
// Both copy the picture that DEVICE_PHOTO names (by default placeholder.jpg, a blank JPEG beside
// this file) to a new file and give that.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight,
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CustomPhotoSize { get; set; }

        public int CompressionQuality { get; set; }

        public bool AllowCropping { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new DeviceMedia();

        class DeviceMedia : IMedia
        {
            public bool IsCameraAvailable => true;

            public bool IsTakePhotoSupported => true;

            public bool IsPickPhotoSupported => true;

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(CopyPicture());

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(CopyPicture());

            static MediaFile CopyPicture()
            {
                string source = Environment.GetEnvironmentVariable("DEVICE_PHOTO")
                    ?? Path.Combine(Path.GetDirectoryName(typeof(CrossMedia).Assembly.Location), "placeholder.jpg");
                string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "jalnorio-media")).FullName;
                string file = Path.Combine(folder, $"IMG_{DateTime.Now:yyyyMMdd_HHmmss}_{Guid.NewGuid():N}.jpg");
                File.Copy(source, file);
                return new MediaFile(file);
            }
        }
    }
}
