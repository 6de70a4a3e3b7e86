/*
 * Profile data from the getprofile call: id, email, full name and bank number, mapped from
 * lower-case JSON names.
 */
using Newtonsoft.Json;

namespace DataLib.Models
{
    public class Profile
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("fullname")]
        public string Fullname { get; set; }

        [JsonProperty("bankNumber")]
        public string BankNumber { get; set; }


    }
}
