/*
 * Drives AuthManager against one SignInServer on a loopback port that the whole class shares. Each
 * listener callback becomes a string array, and Ask waits for it. As a SceneTest, every test
 * starts on an empty PlayerPrefs file, while the server's users and codes persist across the
 * class's tests.
 */
using System;
using System.Threading.Tasks;
using ALLATRO.SDK;
using ALLATRO.SDK.Auths;
using SignIn;
using UnityEngine;
using Xunit;

public sealed class SignInServerFixture : IDisposable
{
    public const string Address = "http://127.0.0.1:8766/";
    readonly SignInServer server;

    public SignInServerFixture()
    {
        // Set before the server is built, because SignInServer reads its prefix from AUTH_HOST in
        // its constructor.
        Environment.SetEnvironmentVariable("AUTH_HOST", Address);
        server = new SignInServer();
    }

    public void Dispose() => server.Dispose();
}

public class AuthTests : SceneTest, IClassFixture<SignInServerFixture>
{
    /// <summary>
    /// Replaced by each Ask. The listeners read this field when they fire, so each call's answer
    /// completes its own task.
    /// </summary>
    TaskCompletionSource<string[]> reply;

    AuthManager NewAuthManager()
    {
        var auth = new AuthManager("test-api-key", "config-password");
        auth.getAccessTokenSuccessListener = auth.AuthLinkIdSuccessListener = (token, userId) => reply.TrySetResult(new[] { token, userId.ToString() });
        auth.getLinkIdCodeSuccessListener = code => reply.TrySetResult(new[] { code });
        auth.getAccessTokenFailListener = auth.getLinkIdCodeFailListener = auth.AuthLinkIdFailListener =
            (code, message, data) => reply.TrySetResult(new[] { code.ToString(), message, data });
        return auth;
    }

    string[] Ask(Action call)
    {
        reply = new TaskCompletionSource<string[]>();
        call();
        // Fails the test if no listener fires within 10 s, instead of hanging.
        Assert.True(reply.Task.Wait(10000));
        return reply.Task.Result;
    }

    [Fact]
    public void AccessTokenIsNewThenCachedForItsProviderKey()
    {
        var auth = NewAuthManager();
        var first = Ask(() => auth.GetAccessToken(SDKEnum.Provider.Google, "player-1", false));
        // The server's token is a Guid in "N" form, which is 32 hex digits.
        Assert.Equal(32, first[0].Length);
        // The server makes a new Guid on every gettoken call. An identical token and user
        // therefore means the second call was answered without a new token.
        Assert.Equal(first, Ask(() => auth.GetAccessToken(SDKEnum.Provider.Google, "player-1", false)));
        var other = Ask(() => auth.GetAccessToken(SDKEnum.Provider.Google, "player-2", false));
        Assert.NotEqual(first[0], other[0]);
        // The server numbers each new provider:key pair users.Count + 1, so player-2 gets an id
        // different from player-1's.
        Assert.NotEqual(first[1], other[1]);
    }

    [Fact]
    public void ALinkCodeJoinsAnotherKeyToTheSameUser()
    {
        var auth = NewAuthManager();
        // In a token answer, [1] is the user id as text. In a code answer, [0] is the code.
        var user = Ask(() => auth.GetAccessToken(SDKEnum.Provider.Google, "player-1", false))[1];
        var code = Ask(() => auth.GetLinkIdCode(long.Parse(user)))[0];
        var linked = Ask(() => auth.AuthLinkId(code, SDKEnum.Provider.Facebook, "player-3"));
        Assert.Equal(user, linked[1]);
        // After linking, a token call for the Facebook key is expected to return the very token
        // and user of the link reply.
        Assert.Equal(linked, Ask(() => auth.GetAccessToken(SDKEnum.Provider.Facebook, "player-3", false)));
    }

    [Fact]
    public void RenewAndAnExpiredTokenGetANewTokenForTheSameUser()
    {
        var auth = NewAuthManager();
        var first = Ask(() => auth.GetAccessToken(SDKEnum.Provider.Google, "player-1", false));
        var renewed = Ask(() => auth.GetAccessToken(SDKEnum.Provider.Google, "player-1", true));
        Assert.NotEqual(first[0], renewed[0]);
        Assert.Equal(first[1], renewed[1]);
        // Stores an expiry one second in the past in the local DateTime.ToString format. The next
        // call is then expected to give a new token for the same user.
        PlayerPrefs.SetString("token_expires", DateTime.Now.AddSeconds(-1).ToString());
        var afterExpiry = Ask(() => auth.GetAccessToken(SDKEnum.Provider.Google, "player-1", false));
        Assert.NotEqual(renewed[0], afterExpiry[0]);
        Assert.Equal(first[1], afterExpiry[1]);
    }

    [Fact]
    public void ANonSuccessStatusReachesTheFailListener()
    {
        var auth = NewAuthManager();
        // The 400 and the body come from the server; "Bad Request" is the standard reason phrase
        // for status 400.
        Assert.Equal(new[] { "400", "Bad Request", "unknown security code" },
            Ask(() => auth.AuthLinkId("wrong", SDKEnum.Provider.Facebook, "player-4")));
    }

    [Fact]
    public void NoServerReportsResponseNull()
    {
        // An address other than the fixture's. AUTH_HOST is restored right after the constructor,
        // so the class's other tests still reach the fixture server.
        Environment.SetEnvironmentVariable("AUTH_HOST", "http://127.0.0.1:9/");
        var auth = NewAuthManager();
        Environment.SetEnvironmentVariable("AUTH_HOST", SignInServerFixture.Address);
        // When no reply comes, the fail listener is expected to get code 1, with "Response Null"
        // as both message and data.
        Assert.Equal(new[] { "1", "Response Null", "Response Null" },
            Ask(() => auth.GetLinkIdCode(1)));
    }
}
