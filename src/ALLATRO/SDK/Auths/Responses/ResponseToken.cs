/*
 * Holds the token reply that AuthManager deserializes with Json.NET, for both the token request
 * and the link request.
 */
using Newtonsoft.Json;

namespace ALLATRO.SDK.Auths.Responses
{
    


    public class ResponseToken
    {

        public ResponseToken()
        {
        }

        public ResponseToken(string accessToken, long expTime, long userId)
        {
            this.AccessToken = accessToken;
            this.ExpTime = expTime;
            this.UserId = userId;
        }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        /// <summary>
        /// ExpTime is a duration in seconds, added to the current time before caching.
        /// </summary>
        [JsonProperty("expires_in")]
        public long ExpTime { get; set; }
        [JsonProperty("user_id")]
        public long UserId { get; set; }

    }
}
