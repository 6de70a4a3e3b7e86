/*
 * Profile call response; the data field becomes a Profile.
 */
using DataLib.Models;
using Newtonsoft.Json;

namespace DataLib.Responses {
    public class ProfileResponse : BaseApiResponse
    {
        [JsonProperty("data")]
        public Profile Profile { get; set; }
    }
}
