/*
 * Fetches and caches an access token for a provider key, requests a link code for a user ID, and
 * redeems such a code for a token, all as HTTP calls to a base URL that the constructor decrypts
 * with the config password. Each public request method builds a request, sends it and returns, and
 * results arrive later through the matching public listener field, read when the callback runs.
 * The token callbacks write the expiry, token, user ID and provider key into PlayerPrefs, and
 * GetAccessToken reads those same keys to answer from the cache without a request.
 */
using System;
using BestHTTP;
using com.dev.util.SecurityHelper;
using ALLATRO.SDK.Auths.Responses;
using Newtonsoft.Json;
using UnityEngine;

namespace ALLATRO.SDK.Auths
{
    public class AuthManager
    {
        /// <summary>
        /// Success listeners for the three requests; each is checked for null at the moment it
        /// would fire, so one left unset just drops that result. AuthLinkId reports a token through
        /// the same delegate type as GetAccessToken.
        /// </summary>
        public OnGetAccessTokenSuccessListener getAccessTokenSuccessListener; 
        public OnGetLinkIdCodeSuccessListener getLinkIdCodeSuccessListener; 
        public OnGetAccessTokenSuccessListener AuthLinkIdSuccessListener;
        
        /// <summary>
        /// Failure listeners receive a code, a message and a detail text: 0 with the exception text
        /// when building or sending throws, 1 when the callback gets a null response, and otherwise
        /// the HTTP status, message and body.
        /// </summary>
        public OnErrorListener getAccessTokenFailListener;
        public OnErrorListener getLinkIdCodeFailListener;
        public OnErrorListener AuthLinkIdFailListener;

        /// <summary>
        /// PlayerPrefs keys for the cached login; both token callbacks write them together and
        /// GetAccessToken reads them, so a token from AuthLinkId replaces one from
        /// GetNewAccessToken.
        /// </summary>
        private static string TOKEN_EXPIRES = "token_expires";
        private static string ACCESS_TOKEN = "access_token";
        private static string USER_ID = "user_id";
        private static string PROVIDER_KEY = "provider_key";

        private string apiKey;

        /// <summary>
        /// Paths are appended to hostAddress with no separator, so any slash between them comes
        /// from the decrypted host.
        /// </summary>
        const string pathGetAccessToken = "auth/gettoken/";
        const string pathLinkIdCode = "auth/getcode/";
        const string pathLinkId = "auth/linkid/";

        /// <summary>
        /// Encrypted forms of the base address; GetUrl decrypts one of them, once, in the
        /// constructor.
        /// </summary>
        private string secretAddressReal = "34a3380baca07f3b8790b2ea43923ac3.QHpW6l53upGNRF1JHnetNjFyi2xjR/fPrputtigJUKY=";
        private string secretAddressSandbox = "4be4a4cc407ba451f105b48c418df878.s+k6N6AAc/xyh5oEcp2UVphnqFwzZ6utfyLY48DCRQ79yQOSaHRIlTFmrw8QfMKe";
        string hostAddress = String.Empty;

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="_apiKey">Api Key</param>
        /// <param name="configPassword">Config Pass</param>
        /// <param name="isSandbox">Using Sandbox for testing</param>
        public AuthManager(string _apiKey,  string configPassword, bool isSandbox = false)
        {
            this.apiKey = _apiKey;

            // hostAddress is fixed here for the life of the instance; switching between sandbox
            // and real needs a new AuthManager.
            this.hostAddress = GetUrl(configPassword, isSandbox);
        }


        /// <summary>
        /// Get Access Token form server
        /// </summary>
        /// <param name="provider": Platform</param>
        /// <param name="providerKey":UserID</param>
        /// <param name="renew": True get new token</param>
        public void GetAccessToken(SDKEnum.Provider provider, String providerKey, bool renew)
        {
            GetAccessToken(provider,providerKey,String.Empty,renew);
        }


        /// <summary>
        /// Get Access Token form server
        /// </summary>
        /// <param name="provider": Platform</param>
        /// <param name="providerKey":UserID</param>
        /// <param name="uniqueID": ID Device</param>
        /// <param name="renew": True get new token</param>
        public void GetAccessToken(SDKEnum.Provider provider, String providerKey, String uniqueID, bool renew)
        {
           

            // The cache is matched on providerKey alone; provider itself is not stored, so it
            // plays no part in the cache check.
            String providerKeyCur = PlayerPrefs.GetString(PROVIDER_KEY, String.Empty);
            if (String.IsNullOrEmpty(uniqueID))
            {
                 uniqueID = SDKUtil.GetUniqueID();
                }

            // A new token is requested when renew is true or the cached owner differs; on a first
            // run the stored key is empty, so any non-empty providerKey differs.
            if (renew || !providerKeyCur.Equals(providerKey))
            {
                GetNewAccessToken(provider, providerKey, uniqueID);
            }
            else
            {
                String tokenExpire = PlayerPrefs.GetString(TOKEN_EXPIRES, String.Empty);
                String accessToken = PlayerPrefs.GetString(ACCESS_TOKEN, String.Empty);
                // A missing user ID reads as "0" and parses to 0.
                long userId = long.Parse(PlayerPrefs.GetString(USER_ID, "0"));

                // With 3600 seconds stored at 10:00 the saved time is 11:00; at 11:00 exactly
                // Compare returns 0 and the cache is used, one second later it is positive and a
                // new token is fetched. The time is written with DateTime.ToString and read with
                // Convert.ToDateTime, both in the current culture.
                if (String.IsNullOrEmpty(tokenExpire) || String.IsNullOrEmpty(accessToken)||
                    System.DateTime.Compare(System.DateTime.Now, System.Convert.ToDateTime(tokenExpire)) > 0)
                {

                    GetNewAccessToken(provider, providerKey,uniqueID);
                }
                else if (getAccessTokenSuccessListener != null)
                {
                    // This cached path calls the listener synchronously, before GetAccessToken
                    // returns, while the request path calls it later from the HTTP callback; with
                    // no listener set nothing happens here.
                    getAccessTokenSuccessListener.Invoke(accessToken, userId);
                }
            }
        }

        private void GetNewAccessToken(SDKEnum.Provider provider, String providerKey, String uniqueID)
        {
            try
            {
                // os is always sent as 0.
                int os = 0;
        
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(hostAddress);
            builder.Append(pathGetAccessToken);
            // provider goes as its enum integer; providerKey and deviceId are escaped since they
            // may hold reserved characters, so a key "a b" is sent as "a%20b".
            builder.Append("?provider="+((int)provider));
            builder.Append("&providerKey="+Uri.EscapeDataString(providerKey));
            builder.Append("&os="+os);
            builder.Append("&deviceId="+Uri.EscapeDataString(uniqueID));
            Debug.Log( builder.ToString());

                HTTPRequest request = new HTTPRequest(new Uri(builder.ToString()),
                    HTTPMethods.Get,
                   (req, resp) => GetAccessTokenCallback(req, resp, providerKey));
               
                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddHeader("Api-Key", apiKey);

                request.Send(); // Queue for delivery
            }
            catch (Exception e)
            {
                // The catch covers only what runs here, such as a malformed URI from new Uri or a
                // null providerKey in EscapeDataString; failures after sending arrive in the
                // callback instead.
                if (getAccessTokenFailListener != null)
                    getAccessTokenFailListener.Invoke(0, String.Empty, "Exception " + e);
            }
        }

        /// <summary>
        /// Get Link  Id COde from server to Transfer AccountID accross platforms
        /// </summary>
        /// <param name="userId">User ID</param>
        public void GetLinkIdCode(long userId)
        {
            try
            {
                
                
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.Append(hostAddress);
                builder.Append(pathLinkIdCode);
                builder.Append("?userId=" +userId);
                Debug.Log( builder.ToString());
                HTTPRequest request = new HTTPRequest(new Uri(builder.ToString()),
                    HTTPMethods.Get,
                    GetLinkIdCodeCallback );

                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddHeader("Api-Key", apiKey);

                request.Send(); // Queue for delivery
            }
            catch (Exception e)
            {
                if (getLinkIdCodeFailListener != null)
                    getLinkIdCodeFailListener.Invoke(0, String.Empty, "Exception " + e);
            }

        }


        /// <summary>
        /// auth LinkId Account
        /// </summary>
        /// <param name="securityCode">COde</param>
        /// <param name="provider">provider</param>
        /// <param name="providerKey">providerKey</param>
        /// <param name="uniqueID">uniqueID</param>
        public void AuthLinkId(string securityCode, SDKEnum.Provider provider, string providerKey, string uniqueID = null)
        {
            if (String.IsNullOrEmpty(uniqueID))
            {
                // This fallback runs before the try block, so an exception from it is not passed
                // to AuthLinkIdFailListener.
                uniqueID = SDKUtil.GetUniqueID();
            }


            try
            {

                
             

                // Sent as a POST with form fields rather than a query string; provider is sent as
                // its enum integer in text form.
                HTTPRequest request = new HTTPRequest(new Uri(this.hostAddress + pathLinkId),
                    HTTPMethods.Post,
                    (req, resp) => AuthLinkIdCallback(req, resp, providerKey));

                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddHeader("Api-Key", apiKey);
                request.AddField("securityCode",securityCode);
                request.AddField("provider",((int)provider).ToString());
                request.AddField("providerKey",providerKey);
                request.AddField("deviceId",uniqueID);
                request.Send(); // Queue for delivery
            }
            catch (Exception e)
            {
                if (AuthLinkIdFailListener != null)
                    AuthLinkIdFailListener.Invoke(0, String.Empty, "Exception " + e);
            }

        }


        /// <summary>
        /// Handles replies for GetNewAccessToken. A null response means no reply was received, so
        /// there is no status code to report. providerKey is the request's own key, stored as the
        /// cached owner, since the response does not carry it.
        /// </summary>
        private void GetAccessTokenCallback(HTTPRequest req, HTTPResponse resp, String providerKey)
        {
            if (resp == null)
            {
                if (getAccessTokenFailListener != null)
                    getAccessTokenFailListener.Invoke(1, "Response Null", "Response Null");


                return;
            }

            if (resp.IsSuccess)
            {
                ResponseToken rp = JsonConvert.DeserializeObject<ResponseToken>(resp.DataAsText);
                // The expiry is saved as an absolute local time, now plus expires_in seconds,
                // which GetAccessToken later compares with DateTime.Now.
                PlayerPrefs.SetString(TOKEN_EXPIRES, System.DateTime.Now.AddSeconds(rp.ExpTime).ToString());
                PlayerPrefs.SetString(ACCESS_TOKEN, rp.AccessToken);
                PlayerPrefs.SetString(USER_ID, rp.UserId.ToString());
                PlayerPrefs.SetString(PROVIDER_KEY, providerKey);

                if (getAccessTokenSuccessListener != null)
                    getAccessTokenSuccessListener.Invoke(rp.AccessToken,rp.UserId);
            }
            else
            {
                // Non-success replies, such as a 401 status, pass status, message and body text
                // through unchanged, and the cache is left as it was.
                if (getAccessTokenFailListener != null)
                    getAccessTokenFailListener.Invoke(resp.StatusCode, resp.Message, resp.DataAsText);

            }
        }


        /// <summary>
        /// Handles replies for GetLinkIdCode; it needs no extra state, so it is passed to
        /// HTTPRequest directly as the callback.
        /// </summary>
        private void GetLinkIdCodeCallback(HTTPRequest req, HTTPResponse resp)
        {
            if (resp == null)
            {
                if (getLinkIdCodeFailListener != null)
                    getLinkIdCodeFailListener.Invoke(1, "Response Null", "Response Null");

                return;
            }

            if (resp.IsSuccess)
            {
                // Only SecurityCode reaches the listener; the response's UserId and ExpTime are
                // read but not passed on.
                ResponseUserLinkId rp = JsonConvert.DeserializeObject<ResponseUserLinkId>(resp.DataAsText);
                
                if (getLinkIdCodeSuccessListener != null)
                    getLinkIdCodeSuccessListener.Invoke(rp.SecurityCode);
            }
            else
            {
                if (getLinkIdCodeFailListener != null)
                    getLinkIdCodeFailListener.Invoke(resp.StatusCode, resp.Message, resp.DataAsText);

            }
        }


        /// <summary>
        /// Handles replies for AuthLinkId like GetAccessTokenCallback and writes the same four
        /// PlayerPrefs keys, so after a successful link the next GetAccessToken with this
        /// providerKey returns the linked token from cache until it expires.
        /// </summary>
        private void AuthLinkIdCallback(HTTPRequest req, HTTPResponse resp, String providerKey)
        {
            if (resp == null)
            {
                if (AuthLinkIdFailListener != null)
                    AuthLinkIdFailListener.Invoke(1, "Response Null", "Response Null");
                return;
            }

            if (resp.IsSuccess)
            {
                ResponseToken rp = JsonConvert.DeserializeObject<ResponseToken>(resp.DataAsText);
                PlayerPrefs.SetString(TOKEN_EXPIRES, System.DateTime.Now.AddSeconds(rp.ExpTime).ToString());
                PlayerPrefs.SetString(ACCESS_TOKEN, rp.AccessToken);
                PlayerPrefs.SetString(USER_ID, rp.UserId.ToString());
                PlayerPrefs.SetString(PROVIDER_KEY, providerKey);

                if (AuthLinkIdSuccessListener != null)
                    AuthLinkIdSuccessListener.Invoke(rp.AccessToken,rp.UserId);
            }
            else
            {
                if (AuthLinkIdFailListener != null)
                    AuthLinkIdFailListener.Invoke(resp.StatusCode, resp.Message, resp.DataAsText);

            }
        }




        /// <summary>
        /// GetRealUrl
        /// </summary>
        /// <param name="password"></param>
        /// <param name="isSandbox"></param>
        /// <returns></returns>
        private String GetUrl(string password, bool isSandbox = false)
        {
            // The password serves as both constructor arguments of DataEncryption; which constant
            // is decrypted depends only on isSandbox.
            DataEncryption dataEncryption = new DataEncryption(password, password);
            if (isSandbox)
                return dataEncryption.Decrypt(secretAddressSandbox);
            else
                return dataEncryption.Decrypt(secretAddressReal);

        }

    }
}
