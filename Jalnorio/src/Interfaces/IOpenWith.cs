/*
 * Declares GetPath, mapping a file path to a string, and OpenUri, which takes a URI and MIME type
 * and returns a bool.
 */
namespace Jalnorio.Interfaces
{
    public interface IOpenWith
    {
        string GetPath(string filePath);
        bool OpenUri(string uri, string mime);
    }
}
