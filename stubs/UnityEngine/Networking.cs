// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest and the older UnityEngine.WWW: a real
// HTTP GET made with System.Net.Http. No host that the code names is ever contacted: a request goes
// out only when a test sets UnityWebRequest.RedirectHost (e.g. "http://127.0.0.1:5055"), and then
// to that address, keeping the path and query of the asked URL. With RedirectHost null every
// request fails at once with "Cannot resolve destination host". The request is made when it is
// sent, so the operation is done by the next frame.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);

        public bool isDone { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        // Stand-in setting: scheme, host and port that every request goes to instead of its own.
        public static string RedirectHost;

        private static readonly HttpClient client = new HttpClient();

        public string url;
        public string method;
        public DownloadHandler downloadHandler;

        // Seconds; 0 waits up to the stand-in's limit of 30 seconds.
        public int timeout;

        private bool sent;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public Result result { get; private set; } = Result.InProgress;

        public string error { get; private set; }

        public long responseCode { get; private set; }

        public bool isDone => result != Result.InProgress;

        public bool isNetworkError => result == Result.ConnectionError;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            }
            sent = true;
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Perform();
            operation.Complete();
            return operation;
        }

        private void Perform()
        {
            if (downloadHandler != null)
            {
                downloadHandler.isDone = true;
            }

            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri asked))
            {
                Fail(Result.ConnectionError, "Malformed URL");
                return;
            }
            if (string.IsNullOrEmpty(RedirectHost))
            {
                Fail(Result.ConnectionError, "Cannot resolve destination host");
                return;
            }
            var target = new Uri(new Uri(RedirectHost), asked.PathAndQuery);

            try
            {
                using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30));
                using var request = new HttpRequestMessage(new HttpMethod(method ?? "GET"), target);
                using HttpResponseMessage response = client.Send(request, cancel.Token);
                responseCode = (long)response.StatusCode;
                using var body = new MemoryStream();
                response.Content.ReadAsStream(cancel.Token).CopyTo(body);
                if (downloadHandler != null)
                {
                    downloadHandler.data = body.ToArray();
                }
                if (responseCode >= 400)
                {
                    Fail(Result.ProtocolError, "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase);
                    return;
                }
                result = Result.Success;
            }
            catch (OperationCanceledException)
            {
                Fail(Result.ConnectionError, "Request timeout");
            }
            catch (HttpRequestException e)
            {
                Fail(Result.ConnectionError, "Cannot connect to destination host: " + e.Message);
            }
        }

        private void Fail(Result kind, string message)
        {
            result = kind;
            error = message;
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    // The older request class: it sends its GET when made, through UnityWebRequest (same
    // RedirectHost), and is done by the time the constructor returns.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest request;

        public WWW(string url)
        {
            this.url = url;
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public string url { get; }

        public bool isDone => request.isDone;

        public override bool keepWaiting => !isDone;

        public void Dispose()
        {
            request.Dispose();
        }
    }
}
