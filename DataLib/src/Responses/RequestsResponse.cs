/*
 * Internal response whose data field holds an SList array.
 */
using DataLib.Models;
using Newtonsoft.Json;

namespace DataLib.Responses
{
    class RequestsResponse : BaseApiResponse
    {
        [JsonProperty("data")]
        public SList[] Requests { get; set; }
    }
}
