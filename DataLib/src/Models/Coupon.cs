/*
 * Describes an uploaded coupon photo read from JSON; the unserialized FullUri joins BASE_URI, Id
 * and FileName, e.g. Id 7 with a.jpg gives BASE_URI/7/a.jpg.
 */
using Newtonsoft.Json;

namespace DataLib.Models
{
    public class Coupon
    {
        public const string BASE_URI = "https://jalnorio.example/files/_coupons";
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("ShopName")]
        public string ShopName { get; set; }

        [JsonProperty("FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Plná uri nahrané fotky coupon
        /// </summary>
        [JsonIgnore]
        public string FullUri => $"{BASE_URI}/{Id}/{FileName}";
    }
}
