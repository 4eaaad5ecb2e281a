// Stand-in for Unity's UnityWebRequest (engine stand-in, stubs/UnityEngine): the request goes through
// System.Net.Http when sent, and the frame waits for it, so a run against a local server is repeatable.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;

        public byte[] data => bytes;

        public string text => bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);

        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] bytes;

        public void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { bytes = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;

        public string GetResponseHeader(string name) => responseHeaders.TryGetValue(name, out var v) ? v : null;

        /// <summary>
        /// The call returns only once the response or the failure has been read, and the operation
        /// it hands back is already complete; Unity's SendWebRequest returns at once and finishes
        /// on later frames.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.bytes != null) message.Content = new ByteArrayContent(uploadHandler.bytes);
                foreach (var h in requestHeaders)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                // A timeout of 0 or less means 30 seconds here; in Unity a timeout of 0 means no
                // timeout.
                using (var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? timeout * 1000 : 30000))
                using (var response = http.Send(message, cts.Token))
                {
                    responseCode = (long)response.StatusCode;
                    responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(",", h.Value));
                    if (downloadHandler != null)
                        using (var stream = response.Content.ReadAsStream())
                        using (var buffer = new System.IO.MemoryStream())
                        {
                            stream.CopyTo(buffer);
                            downloadHandler.bytes = buffer.ToArray();
                        }
                    if (responseCode >= 400) error = "HTTP/1.1 " + responseCode;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            isDone = true;
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.Complete();
            return op;
        }

        /// <summary>
        /// Disposes nothing, not even the handlers, unlike Unity, which frees the request and by
        /// default its handlers too.
        /// </summary>
        public void Dispose() { }
    }
}
