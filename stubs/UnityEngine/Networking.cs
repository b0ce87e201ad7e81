// Stand-in for the Unity engine: UnityEngine.Networking (UnityWebRequest, upload and download handlers) and WWW.
// Requests really go over HTTP with System.Net on a worker thread; file:// URLs read the file. A request is done at
// the earliest in the frame after it was sent, and its results are read on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        protected byte[] m_Data;
        public string contentType;
        public byte[] data { get { return m_Data; } }
        public float progress { get; internal set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; contentType = "application/octet-stream"; }
    }

    // Receives the body on the worker thread; what it holds is read on the main thread once the request is done.
    public class DownloadHandler : IDisposable
    {
        protected byte[] m_Data;
        private volatile bool m_Done;

        public bool isDone { get { return m_Done; } }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }

        protected virtual byte[] GetData() { return m_Data; }
        protected virtual string GetText() { byte[] d = GetData(); return d == null ? string.Empty : Encoding.UTF8.GetString(d); }

        internal virtual void Receive(byte[] body) { m_Data = body; }
        internal void Finish() { m_Done = true; }
        public virtual void Dispose() { m_Data = null; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    // Decodes the image on the worker thread; the texture itself is made on the main thread when first asked for.
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private readonly bool m_Readable;
        private Texture2D m_Texture;
        private int m_W, m_H;
        private Color32[] m_Pixels;
        private bool m_Jpg, m_Decoded;

        public DownloadHandlerTexture() : this(true) { }
        public DownloadHandlerTexture(bool readable) { m_Readable = readable; }

        internal override void Receive(byte[] body)
        {
            base.Receive(body);
            m_Decoded = ImageCodec.Decode(body, out m_W, out m_H, out m_Pixels, out m_Jpg);
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && m_Decoded && isDone)
                {
                    m_Texture = new Texture2D(m_W, m_H, m_Jpg ? TextureFormat.RGB24 : TextureFormat.ARGB32, false);
                    m_Texture.m_Pixels = m_Pixels;
                    if (!m_Readable) m_Texture.Apply(false, true);
                }
                return m_Texture;
            }
        }


        public override void Dispose() { base.Dispose(); m_Pixels = null; }
    }

    // Writes the body to a file (its folder is made); the file is removed when the request fails and removeFileOnAbort is set.
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        private readonly string m_Path;
        public bool removeFileOnAbort;

        public DownloadHandlerFile(string path) { m_Path = path; }

        internal override void Receive(byte[] body)
        {
            string dir = Path.GetDirectoryName(m_Path);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(m_Path, body ?? new byte[0]);
        }

        internal void Failed() { if (removeFileOnAbort && File.Exists(m_Path)) File.Delete(m_Path); }
        protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported"); }
    }

    // Completes in the first frame after the send in which the worker has finished.
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        protected internal override void Update()
        {
            if (webRequest.Finished && Time.frameCount > webRequest.SendFrame) Complete();
        }
    }

    /// <summary>
    /// Unity's UnityWebRequest also has GetResponseHeader, downloadProgress, uploadProgress and
    /// uploadedBytes. This stub records the response headers and the uploaded byte count but makes
    /// neither public.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD";

        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> m_ResponseHeaders;
        private volatile bool m_Finished, m_Aborted;
        private int m_SendFrame = -1;
        private string m_Error;
        private long m_ResponseCode;
        private bool m_NetworkError;
        private long m_Received, m_Uploaded;
        private HttpWebRequest m_Http;
        private UnityWebRequestAsyncOperation m_Op;

        public string url;
        public string method = kHttpVerbGET;
        public int timeout;
        public int redirectLimit = 32;
        public bool disposeDownloadHandlerOnDispose = true;
        public bool disposeUploadHandlerOnDispose = true;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;

        static UnityWebRequest()
        {
            ServicePointManager.DefaultConnectionLimit = 64;
            ServicePointManager.Expect100Continue = false;
        }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri.AbsoluteUri; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }





        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
            m_RequestHeaders[name] = value;
        }




        internal bool Finished { get { return m_Finished; } }
        internal int SendFrame { get { return m_SendFrame; } }
        public bool isDone { get { return m_Op != null && m_Op.isDone; } }
        public bool isNetworkError { get { return isDone && m_NetworkError; } }
        public bool isHttpError { get { return isDone && !m_NetworkError && m_ResponseCode >= 400; } }
        public string error { get { return isDone ? m_Error : null; } }
        public long responseCode { get { return isDone ? m_ResponseCode : 0; } }
        public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref m_Received); } }


        [Obsolete("Use SendWebRequest. It returns a UnityWebRequestAsyncOperation which contains a reference to the WebRequest object.")]
        public AsyncOperation Send() { return SendWebRequest(); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_SendFrame >= 0) throw new InvalidOperationException("UnityWebRequest has already been sent; its internal state is not reset for reuse");
            m_SendFrame = Time.frameCount;
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            var t = new Thread(Run) { IsBackground = true, Name = "UnityWebRequest" };
            t.Start();
            return m_Op;
        }

        public void Abort()
        {
            if (m_Finished) return;
            m_Aborted = true;
            HttpWebRequest h = m_Http;
            if (h != null) h.Abort();
        }

        private void Fail(string message)
        {
            m_NetworkError = true;
            m_Error = message;
            DownloadHandlerFile f = downloadHandler as DownloadHandlerFile;
            if (f != null) f.Failed();
        }

        private void Run()
        {
            try
            {
                Uri uri;
                if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) Fail("Cannot resolve destination host");
                else if (uri.IsFile) RunFile(uri);
                else RunHttp(uri);
            }
            catch (Exception e)
            {
                Fail(m_Aborted ? "Request aborted" : e.Message);
            }
            finally
            {
                if (downloadHandler != null) downloadHandler.Finish();
                m_Finished = true;
            }
        }

        private void RunFile(Uri uri)
        {
            string path = uri.LocalPath;
            if (!File.Exists(path)) { Fail("Cannot connect to destination host"); return; }
            byte[] body = File.ReadAllBytes(path);
            Interlocked.Exchange(ref m_Received, body.Length);
            m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "Content-Length", body.Length.ToString() } };
            if (downloadHandler != null) downloadHandler.Receive(body);
        }

        private void RunHttp(Uri uri)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
            m_Http = req;
            req.Method = method;
            req.AllowAutoRedirect = redirectLimit > 0;
            if (redirectLimit > 0) req.MaximumAutomaticRedirections = redirectLimit;
            if (timeout > 0) { req.Timeout = timeout * 1000; req.ReadWriteTimeout = timeout * 1000; }
            if (uri.IsLoopback) req.Proxy = null;
            foreach (var kv in m_RequestHeaders) SetHeader(req, kv.Key, kv.Value);
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            if (uploadHandler != null && !m_RequestHeaders.ContainsKey("Content-Type") && uploadHandler.contentType != null) req.ContentType = uploadHandler.contentType;
            if (m_Aborted) throw new WebException("Request aborted");
            if (body != null && body.Length > 0)
            {
                req.ContentLength = body.Length;
                using (Stream s = req.GetRequestStream())
                {
                    for (int off = 0; off < body.Length; off += 65536)
                    {
                        int n = Math.Min(65536, body.Length - off);
                        s.Write(body, off, n);
                        Interlocked.Add(ref m_Uploaded, n);
                    }
                }
                uploadHandler.progress = 1f;
            }
            HttpWebResponse resp;
            try
            {
                resp = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException we)
            {
                resp = we.Response as HttpWebResponse;
                if (resp == null)
                {
                    Fail(m_Aborted ? "Request aborted" : we.Status == WebExceptionStatus.Timeout ? "Request timeout" : (we.Status == WebExceptionStatus.NameResolutionFailure ? "Cannot resolve destination host" : "Cannot connect to destination host"));
                    return;
                }
            }
            using (resp)
            {
                m_ResponseCode = (long)resp.StatusCode;
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string k in resp.Headers.AllKeys) headers[k] = resp.Headers[k];
                m_ResponseHeaders = headers;
                var ms = new MemoryStream();
                using (Stream s = resp.GetResponseStream())
                {
                    byte[] buf = new byte[65536];
                    int n;
                    while (s != null && (n = s.Read(buf, 0, buf.Length)) > 0)
                    {
                        ms.Write(buf, 0, n);
                        Interlocked.Add(ref m_Received, n);
                    }
                }
                if (m_ResponseCode >= 400) m_Error = "HTTP/1.1 " + m_ResponseCode + " " + resp.StatusDescription;
                if (downloadHandler != null && method != kHttpVerbHEAD)
                {
                    if (m_ResponseCode >= 400 && downloadHandler is DownloadHandlerFile) ((DownloadHandlerFile)downloadHandler).Failed();
                    else downloadHandler.Receive(ms.ToArray());
                }
            }
        }

        private static void SetHeader(HttpWebRequest req, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "content-type": req.ContentType = value; break;
                case "user-agent": req.UserAgent = value; break;
                case "accept": req.Accept = value; break;
                case "referer": req.Referer = value; break;
                case "connection": if (value.Equals("keep-alive", StringComparison.OrdinalIgnoreCase)) req.KeepAlive = true; else if (value.Equals("close", StringComparison.OrdinalIgnoreCase)) req.KeepAlive = false; break;
                case "content-length": case "host": case "transfer-encoding": case "expect": break;
                default: req.Headers[name] = value; break;
            }
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
        }
    }
}

namespace UnityEngine
{
    // Waits (as a coroutine yield) until the download is done.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Networking.UnityWebRequest m_Request;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Request = new Networking.UnityWebRequest(url, postData == null ? "GET" : "POST", new Networking.DownloadHandlerBuffer(),
                postData == null ? null : new Networking.UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
            if (headers != null) foreach (var kv in headers) m_Request.SetRequestHeader(kv.Key, kv.Value);
            m_Request.SendWebRequest();
        }

        public bool isDone { get { return m_Request.isDone; } }

        // "404 Not Found" for an HTTP error, the network error otherwise; null on success.
        public string error
        {
            get
            {
                if (!isDone) return null;
                if (m_Request.isNetworkError) return m_Request.error;
                if (m_Request.responseCode >= 400)
                {
                    string e = m_Request.error ?? string.Empty;
                    return e.StartsWith("HTTP/1.1 ") ? e.Substring(9) : m_Request.responseCode.ToString();
                }
                return null;
            }
        }

        public byte[] bytes { get { return isDone && m_Request.downloadHandler.data != null ? m_Request.downloadHandler.data : new byte[0]; } }
        public string text { get { return isDone ? m_Request.downloadHandler.text : string.Empty; } }


        // A new texture on each read; data that is no image gives a small blank one.
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                // For data that is no image, Unity returns a small texture showing a question
                // mark. Here the texture is only resized to 8 by 8.
                if (!isDone || !t.LoadImage(bytes)) t.Resize(8, 8);
                return t;
            }
        }





        public override bool keepWaiting { get { return !isDone; } }

        public void Dispose() { m_Request.Dispose(); }
    }
}
