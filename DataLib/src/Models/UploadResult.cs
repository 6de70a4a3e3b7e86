/*
 * Outcome of a file upload: file name, size, success flag and error text.
 */
namespace DataLib.Models
{
    public class UploadResult
    {
        public string FileName { get; set; }
        public int Size { get; set; }
        public bool Succes { get;  set; }
        public string Error { get; set; }
    }
}
