using Newtonsoft.Json;

namespace DataLib.Responses
{
    public class RegisterResult
    {
        public string Error { get; set; }
    }
    // Error will be set on failed registration
    public class RegisterResponse : BaseApiResponse
    {
        [JsonProperty("data")]
        // Argument on success or error value if failed
        public RegisterResult Result { get; set; }

        /// <summary>
        /// Builds a failed reply with the message in both Status and Result.Error, so callers can
        /// read either field.
        /// </summary>
        public static RegisterResponse CreateFromError(string message)
        {
            return new RegisterResponse() { Error = true, Result = new RegisterResult() { Error = message }, Status = message };
        }

    }
}
