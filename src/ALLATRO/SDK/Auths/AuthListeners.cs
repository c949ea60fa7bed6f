/*
 * Callback shapes for sign-in results: a token with its user id, a link security code, or an
 * error's code, message and data.
 */
namespace ALLATRO.SDK.Auths
{
    public delegate void OnGetAccessTokenSuccessListener(string accessToken, long userId);

    public delegate void OnGetLinkIdCodeSuccessListener(string securityCode);

    public delegate void OnErrorListener(int code, string message, string data);
}
