/*
 * Internal response; data tells whether taking the request succeeded.
 */
using DataLib.Models;
using Newtonsoft.Json;

namespace DataLib.Responses
{
    internal class TakeResponse : BaseApiResponse
    {
        [JsonProperty("data")]
        public bool Taken { get; set; }
    }
}
