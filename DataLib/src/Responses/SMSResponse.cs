/*
 * Response listing SMS templates; the data field becomes a List of SMSTemplate.
 */
using DataLib.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DataLib.Responses
{
    public class SMSResponse : BaseApiResponse
    {
        [JsonProperty("data")]
        public List<SMSTemplate> Items { get; set; }
    }
}
