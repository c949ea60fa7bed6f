/*
 * Holds the link-code reply read by GetLinkIdCodeCallback; only SecurityCode is passed on to the
 * caller.
 */
using Newtonsoft.Json;

namespace ALLATRO.SDK.Auths.Responses
{
    public class ResponseUserLinkId
    {
        public ResponseUserLinkId()
        {
        }

        public ResponseUserLinkId(long userId, string securityCode, long expTime)
        {
            this.UserId = userId;
            this.SecurityCode = securityCode;
            this.ExpTime = expTime;
        }

        [JsonProperty("user_id")]
        public  long UserId { get; set; }
        /// <summary>
        /// SecurityCode is filled only from the JSON key spelled exactly as in this attribute.
        /// </summary>
        [JsonProperty("securiry_code")]
        public  string SecurityCode { get; set; }
        [JsonProperty("expires_in")]
        public  long ExpTime { get; set; }

    }
}
