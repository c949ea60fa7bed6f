// Stand-in of the game's sign-in server, which is not rebuilt: a plain HttpListener on this
// machine's loopback, at the address that the DataEncryption stand-in gives (AUTH_HOST).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using com.dev.util.SecurityHelper;

namespace SignIn
{
    public class SignInServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, long> users = new Dictionary<string, long>();
        readonly Dictionary<string, long> codes = new Dictionary<string, long>();
        readonly Random random = new Random();

        public SignInServer()
        {
            listener.Prefixes.Add(new DataEncryption(null, null).Decrypt(null));
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose() => listener.Close();

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                var (status, body) = Answer(context.Request);
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        (int, string) Answer(HttpListenerRequest request)
        {
            if (string.IsNullOrEmpty(request.Headers["Api-Key"])) return (401, "missing Api-Key");
            var query = request.QueryString;
            switch (request.Url.AbsolutePath)
            {
                case "/auth/gettoken/":
                    var key = query["provider"] + ":" + query["providerKey"];
                    if (!users.ContainsKey(key)) users[key] = users.Count + 1;
                    return Token(users[key]);
                case "/auth/getcode/":
                    var code = random.Next(100000, 1000000).ToString();
                    codes[code] = long.Parse(query["userId"]);
                    return (200, JsonSerializer.Serialize(new { user_id = codes[code], securiry_code = code, expires_in = 300 }));
                case "/auth/linkid/":
                    var form = Form(request);
                    if (!codes.TryGetValue(form["securityCode"] ?? "", out var userId)) return (400, "unknown security code");
                    users[form["provider"] + ":" + form["providerKey"]] = userId;
                    return Token(userId);
            }
            return (404, "not found");
        }

        static (int, string) Token(long userId) =>
            (200, JsonSerializer.Serialize(new { access_token = Guid.NewGuid().ToString("N"), expires_in = 3600, user_id = userId }));

        static NameValueCollection Form(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream))
                return System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
        }
    }
}
