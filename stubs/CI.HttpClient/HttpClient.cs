// Stand-in for the CI.HttpClient plugin. It reaches no host that the code names: every request is
// recorded in Requests, and the callback gets status 0 and no data at once, on the caller's thread.
using System;
using System.Collections.Generic;

namespace CI.HttpClient
{
    public class HttpResponseMessage<T>
    {
    }

    public class HttpClient
    {
        /// <summary>
        /// Stand-in hook: every address asked for, oldest first.
        /// </summary>
        public static readonly List<Uri> Requests = new List<Uri>();

        public void GetString(Uri uri, Action<HttpResponseMessage<string>> responseCallback)
        {
            Requests.Add(uri);
            if (responseCallback != null)
            {
                responseCallback(new HttpResponseMessage<string>());
            }
        }
    }
}
