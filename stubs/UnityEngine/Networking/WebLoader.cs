// Stand-in for Unity's web transport: reads a path or file:// URL from disk, fetches http(s) URLs with HttpClient.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // One transfer; its results are set before done, which the main thread polls.
    internal class WebTransfer
    {
        public volatile bool done;
        // The operation a coroutine waits on, kept in step with this transfer.
        public AsyncOperation operation;
        public byte[] body;
        public long responseCode;
        public string error;
        public bool networkError;
        public bool httpError;
        public Action<WebTransfer> finishing;
    }

    internal static class WebLoader
    {
        private static readonly HttpClient s_Client = new HttpClient();
        private static readonly object s_Lock = new object();
        private static int s_InFlight;

        // While HTTP transfers are in flight a frame lasts at least its real length, so game time
        // spent waiting on the network is also real time for the network.
        static WebLoader()
        {
            Engine.EndOfFrame += PaceFrame;
        }

        private static void PaceFrame()
        {
            lock (s_Lock)
            {
                DateTime end = DateTime.UtcNow.AddSeconds(Engine.FrameLength);
                while (s_InFlight > 0)
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        return;
                    }
                    Monitor.Wait(s_Lock, left);
                }
            }
        }

        // Starts a transfer; `finishing` runs (on whichever thread did the work) just before done,
        // then the operation (if any) is marked done.
        // A local file finishes before this returns.
        public static WebTransfer Start(string url, string method, byte[] upload, string contentType,
            AsyncOperation operation, Action<WebTransfer> finishing)
        {
            WebTransfer t = new WebTransfer();
            t.operation = operation;
            t.finishing = finishing;
            if (url == null)
            {
                Fail(t, "Cannot connect to destination host", 0);
                return t;
            }
            bool http = url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
            if (http)
            {
                // With no internet reported, an HTTP request fails at once with a resolve error
                // and the network is never tried, whereas Unity sends the request whatever its
                // reachability reports.
                if (!Engine.InternetReachable)
                {
                    Fail(t, "Cannot resolve destination host", 0);
                    return t;
                }
                lock (s_Lock)
                {
                    s_InFlight++;
                }
                Task.Run(async () =>
                {
                    await FetchAsync(t, url, method, upload, contentType);
                    lock (s_Lock)
                    {
                        s_InFlight--;
                        Monitor.PulseAll(s_Lock);
                    }
                });
                return t;
            }
            // A local file is read here on the calling thread, so SendWebRequest hands back an
            // operation that is already done, whereas in Unity it finishes on a later frame.
            ReadFile(t, url);
            return t;
        }

        private static void ReadFile(WebTransfer t, string url)
        {
            string path = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                path = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.LocalPath : url.Substring("file://".Length);
            }
            else if (url.Contains("://"))
            {
                Fail(t, "Unsupported protocol", 0);
                return;
            }
            if (!File.Exists(path))
            {
                Fail(t, "Cannot connect to destination host", 0);
                return;
            }
            try
            {
                t.body = File.ReadAllBytes(path);
            }
            catch (IOException e)
            {
                Fail(t, e.Message, 0);
                return;
            }
            t.responseCode = 200;
            Finish(t);
        }

        private static async Task FetchAsync(WebTransfer t, string url, string method, byte[] upload, string contentType)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (upload != null)
                    {
                        ByteArrayContent content = new ByteArrayContent(upload);
                        if (contentType != null)
                        {
                            content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                        }
                        request.Content = content;
                    }
                    // HttpClient's default 100-second timeout applies here. Hitting it throws into
                    // the catch below and is reported as a connect failure, whereas Unity's
                    // request has no timeout unless one is set.
                    using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                    {
                        t.body = await response.Content.ReadAsByteArrayAsync();
                        t.responseCode = (long)response.StatusCode;
                        if (t.responseCode >= 400)
                        {
                            t.httpError = true;
                            t.error = "HTTP/1.1 " + t.responseCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bool unresolved = e.InnerException is System.Net.Sockets.SocketException
                    && ((System.Net.Sockets.SocketException)e.InnerException).SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound;
                Fail(t, unresolved ? "Cannot resolve destination host" : "Cannot connect to destination host", 0);
                return;
            }
            Finish(t);
        }

        private static void Fail(WebTransfer t, string error, long code)
        {
            t.error = error;
            t.networkError = true;
            t.responseCode = code;
            t.body = null;
            Finish(t);
        }

        private static void Finish(WebTransfer t)
        {
            try
            {
                if (t.finishing != null)
                {
                    t.finishing(t);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Web request: " + e.Message);
            }
            Thread.MemoryBarrier();
            t.done = true;
            if (t.operation != null)
            {
                t.operation.isDone = true;
            }
        }
    }
}
