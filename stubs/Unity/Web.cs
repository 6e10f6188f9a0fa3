// Stands in for Unity's web classes: UnityEngine.Networking (UnityWebRequest, DownloadHandler,
// UploadHandler) and UnityEngine.WWW / WWWForm, over HttpClient. Every request goes through
// WebRoute to this machine's server stand-in (UNITY_SERVER); without it a request fails as a
// network error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Sends a request to UNITY_SERVER (read at each request) with the same path and query, keeping
    /// the host that the code named in the Host header. Without UNITY_SERVER the request is refused
    /// as a network error, so no request leaves the machine. Redirects are not followed.
    /// </summary>
    public static class WebRoute
    {
        static readonly HttpClient client = new HttpClient(
            new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = Timeout.InfiniteTimeSpan };

        public static HttpResponseMessage Send(HttpRequestMessage req, CancellationToken ct = default)
        {
            Route(req);
            return client.Send(req, ct);
        }

        public static Task<HttpResponseMessage> SendAsync(HttpRequestMessage req, CancellationToken ct = default)
        {
            Route(req);
            return client.SendAsync(req, ct);
        }

        static void Route(HttpRequestMessage req)
        {
            string server = Environment.GetEnvironmentVariable("UNITY_SERVER");
            if (string.IsNullOrEmpty(server))
                throw new HttpRequestException("Cannot resolve destination host (UNITY_SERVER is not set)");
            Uri named = req.RequestUri;
            req.Headers.Host = named.IsDefaultPort ? named.Host : named.Authority;
            req.RequestUri = new Uri(server.TrimEnd('/') + named.PathAndQuery);
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
    }

    public class UploadHandler
    {
        public byte[] data { get; internal set; }
    }

    /// <summary>Unity 2017's request: Send() starts it; the returned operation is done with the answer.
    /// isError means no answer (network error or abort); error also names an HTTP error status.</summary>
    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string method;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public UploadHandler uploadHandler;
        public bool isError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get { return task != null && task.IsCompleted; } }

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        Task task;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url) { return new UnityWebRequest(url, "GET"); }

        // Unity answers with a texture handler; the callers read only its raw data.
        public static UnityWebRequest GetTexture(string url) { return Get(url); }

        public static UnityWebRequest Post(string url, WWWForm form)
        {
            UnityWebRequest r = new UnityWebRequest(url, "POST");
            r.uploadHandler = new UploadHandler { data = form.data };
            foreach (var h in form.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }

        public static UnityWebRequest Put(string url, byte[] body)
        {
            return new UnityWebRequest(url, "PUT") { uploadHandler = new UploadHandler { data = body } };
        }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public AsyncOperation Send()
        {
            task = Run();
            return new WebRequestOperation(this);
        }

        async Task Run()
        {
            try
            {
                HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null) req.Content = new ByteArrayContent(uploadHandler.data);
                foreach (var h in headers)
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        req.Content = req.Content ?? new ByteArrayContent(new byte[0]);
                        req.Content.Headers.Remove(h.Key);
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using (HttpResponseMessage resp = await WebRoute.SendAsync(req, cts.Token))
                {
                    responseCode = (long)resp.StatusCode;
                    downloadHandler.data = await resp.Content.ReadAsByteArrayAsync(cts.Token);
                    if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isError = true;
                error = cts.IsCancellationRequested ? "Request aborted" : e.Message;
            }
        }

        public void Abort() { if (task != null && !task.IsCompleted) cts.Cancel(); }

        public void Dispose() { Abort(); }
    }

    class WebRequestOperation : AsyncOperation
    {
        readonly UnityWebRequest request;
        public WebRequestOperation(UnityWebRequest request) { this.request = request; }
        public override bool isDone { get { return request.isDone; } }
    }
}

namespace UnityEngine
{
    /// <summary>Form fields sent url-encoded, as Unity does when a form holds no binary data.</summary>
    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    /// <summary>The old one-shot request: posting the form starts at once; yield it to wait.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.UnityWebRequest request;

        public WWW(string url, WWWForm form)
        {
            request = Networking.UnityWebRequest.Post(url, form);
            request.Send();
        }

        public override bool keepWaiting { get { return !request.isDone; } }
        public string error { get { return request.error; } }
        public string text { get { return request.downloadHandler.text; } }
        public void Dispose() { request.Dispose(); }
    }
}
