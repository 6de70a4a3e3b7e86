/*
 * Response envelopes for the API: BaseApiResponse carries the error flag and status text, and each
 * subclass maps the JSON data field to a typed property. ApiResponse stands apart and keeps data
 * as string pairs. CreateError builds a failed response locally, so exceptions reach callers in
 * the same shape as server errors.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DataLib.Responses {
    public class ApiResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("data")]
        public Dictionary<string,string> Data { get; set; }

        
    }

    public class BaseApiResponse
    {
        [JsonProperty("error")]
        public bool Error { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }

        public static BaseApiResponse CreateError(string errorMessage)
        {
            return new BaseApiResponse() { Error = true, Status = errorMessage };
        }
    }
    public class BoolResponse : BaseApiResponse
    {
        [JsonProperty("data")]
        public bool Success { get; set; }
    }

    public class CompleteResponse : BoolResponse
    {

    }

    public class CouponsResponse : BaseApiResponse
    {
        [JsonProperty("data")]
        public DataLib.Models.Coupon[] Items { get; set; }
    }

    public class FileUploadResponse : BoolResponse
    {
        [JsonProperty("data")]
        public bool UploadSuccess { get; set; }

    }

    
}
