/*
 * Internal response; data tells whether the sent API key is valid.
 */
using Newtonsoft.Json;

namespace DataLib.Responses
{
    class ValidKeyResponse : BaseApiResponse
    {
        [JsonProperty("data")]
        public bool IsValid { get; set; }
    }
}
