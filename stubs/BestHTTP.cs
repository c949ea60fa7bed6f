// Stand-in of the BestHTTP library, which no registry serves: the members that AuthManager calls,
// handing the request on to System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest request, HTTPResponse response);

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient();
        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
        }

        public void AddHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

        /// <summary>A field of the url-encoded form that a POST sends.</summary>
        public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));

        /// <summary>Queues the request and returns; the callback gets the response, or null when no reply came.</summary>
        public HTTPRequest Send()
        {
            Task.Run(Deliver);
            return this;
        }

        async Task Deliver()
        {
            HTTPResponse response = null;
            try
            {
                var message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
                if (method == HTTPMethods.Post) message.Content = new FormUrlEncodedContent(fields);
                // Content-Type is a content header: the form content sets its own, and a GET has none.
                foreach (var header in headers) message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                using (var reply = await client.SendAsync(message))
                    response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, await reply.Content.ReadAsStringAsync());
            }
            catch (HttpRequestException) { }
            callback(this, response);
        }
    }

    public class HTTPResponse
    {
        public HTTPResponse(int statusCode, string message, string dataAsText)
        {
            StatusCode = statusCode;
            Message = message;
            DataAsText = dataAsText;
        }

        public int StatusCode { get; }
        public string Message { get; }
        public string DataAsText { get; }
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
    }
}
