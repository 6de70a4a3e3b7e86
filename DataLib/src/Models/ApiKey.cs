/*
 * Holds the API key that login returns: account id, key text, expiry and creation times, mapped
 * from the JSON names accountId, apikey, expire and created.
 */
using Newtonsoft.Json;
using System;

namespace DataLib.Models
{
    /// <summary>
    /// Veřejný klíč pro zhotovitele
    /// </summary>
    public class ApiKey
    {
        [JsonProperty("accountId")]
        public int AccountId { get; set; }

        [JsonProperty("apikey")]
        public string Key { get; set; }

        [JsonProperty("expire")]
        public DateTime Expire { get; set; }

        [JsonProperty("created")]
        public DateTime Created { get; set; }
    }
}
