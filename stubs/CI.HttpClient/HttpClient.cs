// Stand-in for the CI.HttpClient plugin. It reaches no host that the code names: every request is
// recorded in Requests, and only when a test sets LocalServer is it sent there (same path and
// query) through System.Net.Http; the callback then gets the status and body. Without a local
// server, or when it cannot be reached, the callback gets status 0 and no data. Callbacks run at
// once, on the caller's thread.
using System;
using System.Collections.Generic;

namespace CI.HttpClient
{
    public class HttpResponseMessage<T>
    {
        public int StatusCode;
        public T Data;

        public bool IsSuccessStatusCode
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }
    }

    public class HttpClient
    {
        /// <summary>
        /// Stand-in hook: every address asked for, oldest first.
        /// </summary>
        public static readonly List<Uri> Requests = new List<Uri>();

        /// <summary>
        /// Stand-in hook: a local server (e.g. http://127.0.0.1:5000/) that receives the requests.
        /// </summary>
        public static Uri LocalServer;

        public void GetString(Uri uri, Action<HttpResponseMessage<string>> responseCallback)
        {
            Requests.Add(uri);
            var response = new HttpResponseMessage<string>();
            if (LocalServer != null)
            {
                try
                {
                    using (var client = new System.Net.Http.HttpClient())
                    {
                        System.Net.Http.HttpResponseMessage answer = client.GetAsync(new Uri(LocalServer, uri.PathAndQuery)).GetAwaiter().GetResult();
                        response.StatusCode = (int)answer.StatusCode;
                        response.Data = answer.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    }
                }
                catch (System.Net.Http.HttpRequestException)
                {
                    // The server could not be reached: status 0, as without a server.
                }
            }
            if (responseCallback != null)
            {
                responseCallback(response);
            }
        }
    }
}
