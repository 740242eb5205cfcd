// Stand-in for the Unity engine: UnityWebRequest. Real HTTP (HttpWebRequest) on a worker thread; the outcome
// becomes visible to the main thread through Engine.Post. WEB_STANDIN_ROOT redirects every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone { get { return webRequest.isDone; } }
        public override float progress { get { return Mathf.Max(0f, webRequest.downloadProgress); } }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders;
        WebRequest m_Web;
        volatile bool m_Sent, m_Done, m_Aborted;
        long m_Received, m_Expected = -1;
        internal string m_StatusText;
        string m_Root;

        public UnityWebRequest() : this(null, "GET") { }
        public UnityWebRequest(string url) : this(url, "GET") { }
        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
            useHttpContinue = true;
            disposeCertificateHandlerOnDispose = disposeDownloadHandlerOnDispose = disposeUploadHandlerOnDispose = true;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, "HEAD"); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            byte[] body = formData.data;
            UnityWebRequest r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), body.Length > 0 ? new UploadHandlerRaw(body) : null);
            foreach (KeyValuePair<string, string> h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public bool useHttpContinue { get; set; }
        public bool chunkedTransfer { get; set; }
        public bool disposeCertificateHandlerOnDispose { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; }
        public bool disposeUploadHandlerOnDispose { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public bool isDone { get { return m_Done; } }
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref m_Received); } }

        /// <summary>-1 before sending, 1 once done, else the share of Content-Length received (0.5 without a download handler).</summary>
        public float downloadProgress
        {
            get
            {
                if (!m_Sent) return -1f;
                if (m_Done) return 1f;
                if (downloadHandler == null) return 0.5f;
                long expected = Interlocked.Read(ref m_Expected);
                return expected > 0 ? Mathf.Min(1f, (float)Interlocked.Read(ref m_Received) / expected) : 0f;
            }
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            m_RequestHeaders[name] = value;
        }

        public string GetResponseHeader(string name)
        {
            string v;
            return m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out v) ? v : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin request");
            m_Sent = true;
            result = Result.InProgress;
            // WEB_STANDIN_ROOT is read once here, so changing it later affects only requests sent
            // after the change; Unity has no such redirection.
            m_Root = Environment.GetEnvironmentVariable("WEB_STANDIN_ROOT");
            Thread worker = new Thread(Engine.RunAsWorker(Run)) { IsBackground = true, Name = "UnityWebRequest " + url };
            worker.Start();
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        [Obsolete("Use SendWebRequest.")]
        public AsyncOperation Send() { return SendWebRequest(); }

        public void Abort()
        {
            m_Aborted = true;
            WebRequest w = m_Web;
            if (w != null) w.Abort();
        }

        public void Dispose()
        {
            if (m_Sent && !m_Done) Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
        }

        /// <summary>The address actually requested: a URL without a scheme is http; WEB_STANDIN_ROOT (read when sent) gives &lt;root&gt;/&lt;host&gt;&lt;path and query&gt;.
        /// Not Unity's: the stand-in's one rewrite, which the patcher's stand-in (MHLab.PATCH.WebFetch) uses too.</summary>
        public static Uri Target(string url, string root)
        {
            string u = (url ?? "").Trim();
            if (u.IndexOf("://", StringComparison.Ordinal) < 0) u = "http://" + u;
            Uri uri = new Uri(u);
            if (string.IsNullOrEmpty(root) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)) return uri;
            return new Uri(root.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery);
        }

        // ---- worker thread ----

        void Run()
        {
            DownloadHandler handler = downloadHandler;
            Result outcome = Result.Success;
            string message = null, statusText = null;
            long code = 0;
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                WebRequest web = WebRequest.Create(Target(url, m_Root));
                m_Web = web;
                web.Method = method;
                HttpWebRequest http = web as HttpWebRequest;
                if (http != null) Prepare(http);
                if (m_Aborted) web.Abort();
                byte[] body = uploadHandler != null ? uploadHandler.data : null;
                if (body != null && body.Length > 0)
                {
                    if (http == null || !http.SendChunked) web.ContentLength = body.Length;
                    if (string.IsNullOrEmpty(web.ContentType)) web.ContentType = uploadHandler.contentType ?? "application/octet-stream";
                    using (Stream s = web.GetRequestStream()) s.Write(body, 0, body.Length);
                }

                WebResponse response;
                try { response = web.GetResponse(); }
                catch (WebException e) when (e.Response != null) { response = e.Response; }
                using (response)
                {
                    HttpWebResponse httpResponse = response as HttpWebResponse;
                    if (httpResponse != null)
                    {
                        code = (long)httpResponse.StatusCode;
                        statusText = httpResponse.StatusDescription;
                    }
                    foreach (string key in response.Headers.AllKeys) headers[key] = response.Headers[key];
                    if (!string.Equals(method, "HEAD", StringComparison.OrdinalIgnoreCase))
                    {
                        Interlocked.Exchange(ref m_Expected, response.ContentLength);
                        using (Stream s = response.GetResponseStream())
                        {
                            byte[] buffer = new byte[64 * 1024];
                            int n;
                            while ((n = s.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                if (m_Aborted) throw new WebException("Request aborted", WebExceptionStatus.RequestCanceled);
                                try { if (handler != null) handler.Receive(buffer, n); }
                                catch (Exception e) { throw new InvalidDataException(e.Message, e); }
                                Interlocked.Add(ref m_Received, n);
                            }
                        }
                    }
                }
                if (code >= 400)
                {
                    outcome = Result.ProtocolError;
                    message = "HTTP/1.1 " + code + " " + statusText;
                }
            }
            catch (InvalidDataException e)
            {
                outcome = Result.DataProcessingError;
                message = e.Message;
            }
            catch (Exception e)
            {
                outcome = Result.ConnectionError;
                message = m_Aborted ? "Request aborted" : Describe(e);
            }
            if (handler != null) handler.Complete();
            // Two frames: the final progress is readable for a frame before isDone turns true, as in Unity.
            Engine.Post(() => Engine.Post(() =>
            {
                responseCode = code;
                m_StatusText = statusText;
                m_ResponseHeaders = headers;
                error = message;
                result = outcome;
                m_Done = true;
            }));
        }

        void Prepare(HttpWebRequest http)
        {
            http.ServicePoint.Expect100Continue = useHttpContinue;
            // Unity's requests are not held to .NET's two pooled connections a host: one connection a request.
            http.ServicePoint.ConnectionLimit = 100;
            http.KeepAlive = false;
            http.SendChunked = chunkedTransfer && uploadHandler != null;
            // With timeout 0 the HttpWebRequest keeps its own defaults of 100 seconds for Timeout
            // and 300 seconds for ReadWriteTimeout, whereas Unity sets no time limit at 0.
            if (timeout > 0) http.Timeout = http.ReadWriteTimeout = timeout * 1000;
            foreach (KeyValuePair<string, string> h in m_RequestHeaders)
            {
                switch (h.Key.ToLowerInvariant())
                {
                    case "user-agent": http.UserAgent = h.Value; break;
                    case "content-type": http.ContentType = h.Value; break;
                    case "accept": http.Accept = h.Value; break;
                    case "referer": http.Referer = h.Value; break;
                    case "range": AddRange(http, h.Value); break;
                    case "content-length": case "host": case "connection": case "expect": case "transfer-encoding": break;
                    default: http.Headers[h.Key] = h.Value; break;
                }
            }
        }

        // "bytes=N-" or "bytes=N-M".
        static void AddRange(HttpWebRequest http, string value)
        {
            string spec = value.Trim();
            if (spec.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase)) spec = spec.Substring(6);
            string[] parts = spec.Split('-');
            long from, to;
            // A suffix range such as bytes=-500 or a list of ranges throws here. Run's catch turns
            // that into a ConnectionError, whereas Unity sends the header as given.
            if (parts.Length != 2 || !long.TryParse(parts[0].Trim(), out from)) throw new ArgumentException("Unsupported Range header: " + value);
            if (long.TryParse(parts[1].Trim(), out to)) http.AddRange(from, to);
            else http.AddRange(from);
        }

        static string Describe(Exception e)
        {
            WebException w = e as WebException;
            if (w != null)
            {
                switch (w.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure: return "Cannot resolve destination host";
                    case WebExceptionStatus.ConnectFailure: return "Cannot connect to destination host";
                    case WebExceptionStatus.Timeout: return "Request timeout";
                }
            }
            return e.Message;
        }
    }
}
