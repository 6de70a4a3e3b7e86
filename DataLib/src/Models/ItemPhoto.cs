/*
 * Holds the path of a single photo and nothing else.
 */
namespace DataLib.Models
{
    public class ItemPhoto
    {
        public string Path { get; set; }
    }
}
