/*
 * Plain product record with an id, a name and MyProperty.
 */
namespace DataLib.Models
{
    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int MyProperty { get; set; }
    }
}
