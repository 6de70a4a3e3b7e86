/*
 * Transaction history response; the dotted names data.transactions and data.total point at values
 * nested inside the data object and are read through JsonPathConverter.
 */
using DataLib.Extensions;
using DataLib.Models;
using Newtonsoft.Json;

namespace DataLib.Responses {
    [JsonConverter(typeof(JsonPathConverter))]
    public class TransactionResponse : BaseApiResponse
    {
        [JsonProperty("data.transactions")]
        public Transaction[] Items { get; set; }
        [JsonProperty("data.total")]
        public double Total { get; set; }
    }
}
