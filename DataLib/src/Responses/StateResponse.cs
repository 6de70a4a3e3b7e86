/*
 * State response; data stays an untyped object, whatever JSON arrives.
 */
using Newtonsoft.Json;

namespace DataLib.Responses
{
    public class StateResponse : BaseApiResponse
    {
        [JsonProperty("data")]
        public object State { get; set; }
    }
}
