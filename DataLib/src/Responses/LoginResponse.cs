/*
 * Login response whose data field holds the issued ApiKey.
 */
using DataLib.Models;
using Newtonsoft.Json;

namespace DataLib.Responses {
    public class LoginResponse : BaseApiResponse
    {
        [JsonProperty("data")]
        public ApiKey Key { get; set; }
    }
}
