/*
 * One account history entry; the JSON field date fills Created, while id, value and note map by
 * their own names.
 */
using Newtonsoft.Json;
using System;

namespace DataLib.Models
{
    public class Transaction
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("value")]
        public double Value { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("date")]
        public DateTime Created { get; set; }
    }
}
