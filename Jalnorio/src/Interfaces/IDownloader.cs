/*
 * Declares DownloadFile taking a URL and folder, an OnFileDownloaded event, and a string-returning
 * storage path getter.
 */
using System;

namespace Jalnorio.Interfaces
{
    public interface IDownloader
    {
        void DownloadFile(string url, string folder);
        event EventHandler OnFileDownloaded;

        string GetExternalStoragePath();
    }
}
