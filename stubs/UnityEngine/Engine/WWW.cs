// Part of the stand-in for the Unity engine: WWW. The request runs on a background thread: http(s)
// through System.Net (GET, or POST of the form or the bytes with their headers), file:// read from disk.
// A coroutine that yields it resumes once done (through IYieldWait). error is null on success, the HTTP
// status ("404 Not Found") or the exception's message on failure. texture, assetBundle and the rest are
// made on the main thread when read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public sealed class WWW : IDisposable, IYieldWait
    {
        private readonly string m_Url;
        private readonly object m_Lock = new object();
        private volatile bool m_Done;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private float m_Progress;
        private float m_UploadProgress;
        private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        private HttpWebRequest m_Request;
        private bool m_Disposed;
        private AssetBundle m_AssetBundle;
        private MovieTexture m_Movie;

        /// GET the url.
        public WWW(string url)
            : this(url, null, (IDictionary)null)
        {
        }

        /// POST the form (its data and headers).
        public WWW(string url, WWWForm form)
            : this(url, form != null ? form.data : null, form != null ? (IDictionary)form.headers : null)
        {
        }

        /// POST the bytes with the headers (a Cookie, say); Content-Type defaults to
        /// application/x-www-form-urlencoded.
        public WWW(string url, byte[] postData, Hashtable headers)
            : this(url, postData, (IDictionary)headers)
        {
        }

        private WWW(string url, byte[] postData, IDictionary headers)
        {
            m_Url = url;
            Dictionary<string, string> h = new Dictionary<string, string>();
            if (headers != null)
            {
                foreach (DictionaryEntry e in headers)
                {
                    if (e.Key != null)
                        h[e.Key.ToString()] = e.Value != null ? e.Value.ToString() : "";
                }
            }
            Thread thread = new Thread(delegate () { Run(postData, h); });
            thread.IsBackground = true;
            thread.Name = "WWW " + url;
            thread.Start();
        }

        // ---- the request (background thread) ----

        private void Run(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (string.IsNullOrEmpty(m_Url))
                    throw new ArgumentException("empty url");
                if (m_Url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                    ReadFile();
                else
                    Http(postData, headers);
            }
            catch (Exception e)
            {
                lock (m_Lock)
                {
                    if (m_Error == null)
                        m_Error = e.Message;
                }
            }
            finally
            {
                m_Progress = 1f;
                m_UploadProgress = 1f;
                m_Done = true;
            }
        }

        internal static string FilePath(string url)
        {
            string p = url.Substring(5);
            while (p.StartsWith("//"))
                p = p.Substring(1);
            // "/C:/dir" on Windows
            if (p.Length >= 3 && p[0] == '/' && p[2] == ':' && char.IsLetter(p[1]))
                p = p.Substring(1);
            return Uri.UnescapeDataString(p);
        }

        private void ReadFile()
        {
            string path = FilePath(m_Url);
            if (!File.Exists(path))
            {
                m_Error = "Couldn't open file " + path;
                return;
            }
            byte[] data = File.ReadAllBytes(path);
            lock (m_Lock)
            {
                m_Bytes = data;
                m_ResponseHeaders["CONTENT-LENGTH"] = data.Length.ToString();
            }
        }

        private void Http(byte[] postData, Dictionary<string, string> headers)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_Url);
            lock (m_Lock)
            {
                if (m_Disposed)
                {
                    m_Error = "WWW was disposed";
                    return;
                }
                m_Request = req;
            }
            req.Method = postData != null ? "POST" : "GET";
            req.AllowAutoRedirect = true;
            req.KeepAlive = false;
            bool hasType = false;
            foreach (KeyValuePair<string, string> h in headers)
            {
                string k = h.Key.Trim();
                string v = h.Value;
                switch (k.ToLowerInvariant())
                {
                    case "content-type":
                        req.ContentType = v;
                        hasType = true;
                        break;
                    case "user-agent":
                        req.UserAgent = v;
                        break;
                    case "accept":
                        req.Accept = v;
                        break;
                    case "referer":
                        req.Referer = v;
                        break;
                    case "content-length":
                    case "host":
                    case "connection":
                        break;
                    default:
                        req.Headers[k] = v;
                        break;
                }
            }
            if (postData != null)
            {
                if (!hasType)
                    req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = postData.Length;
                using (Stream s = req.GetRequestStream())
                {
                    int sent = 0;
                    while (sent < postData.Length)
                    {
                        int n = Math.Min(64 * 1024, postData.Length - sent);
                        s.Write(postData, sent, n);
                        sent += n;
                        m_UploadProgress = postData.Length > 0 ? (float)sent / postData.Length : 1f;
                    }
                }
            }
            m_UploadProgress = 1f;

            HttpWebResponse resp;
            try
            {
                resp = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException we)
            {
                resp = we.Response as HttpWebResponse;
                if (resp == null)
                    throw;
            }
            using (resp)
            {
                Dictionary<string, string> rh = new Dictionary<string, string>();
                rh["STATUS"] = "HTTP/" + resp.ProtocolVersion + " " + (int)resp.StatusCode + " " + resp.StatusDescription;
                foreach (string key in resp.Headers.AllKeys)
                    rh[key.ToUpperInvariant()] = resp.Headers[key];
                long length = resp.ContentLength;
                MemoryStream body = new MemoryStream();
                using (Stream rs = resp.GetResponseStream())
                {
                    byte[] buf = new byte[64 * 1024];
                    int n;
                    while ((n = rs.Read(buf, 0, buf.Length)) > 0)
                    {
                        body.Write(buf, 0, n);
                        if (length > 0)
                            m_Progress = Math.Min(0.99f, (float)body.Length / length);
                        if (m_Disposed)
                            break;
                    }
                }
                lock (m_Lock)
                {
                    m_ResponseHeaders = rh;
                    m_Bytes = body.ToArray();
                    int code = (int)resp.StatusCode;
                    if (code >= 400)
                        m_Error = code + " " + resp.StatusDescription;
                }
            }
        }

        // ---- state ----

        public string url
        {
            get { return m_Url; }
        }

        bool IYieldWait.IsDone
        {
            get { return m_Done; }
        }

        public float progress
        {
            get { return m_Done ? 1f : m_Progress; }
        }

        /// Null on success (and while the request runs).
        public string error
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Done ? m_Error : null;
                }
            }
        }

        public byte[] bytes
        {
            get
            {
                if (!m_Done)
                    return new byte[0];
                lock (m_Lock)
                {
                    return m_Bytes;
                }
            }
        }

        /// The body as UTF-8 text ("" while the request runs).
        public string text
        {
            get
            {
                byte[] b = bytes;
                if (b.Length == 0)
                    return "";
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        /// A new texture of the downloaded image on each read (8x8 blank when the bytes are no image).
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                // Unity gives a small question-mark image when the bytes are no image; this stub
                // leaves the texture blank instead.
                if (!t.LoadImage(bytes))
                    t.Resize(8, 8);
                return t;
            }
        }

        /// The bundle of the downloaded bytes (made once; null when the request failed).
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Done || error != null)
                    return null;
                if (m_AssetBundle == null)
                    m_AssetBundle = AssetBundle.FromBytes(bytes, FileName(m_Url));
                return m_AssetBundle;
            }
        }

        /// A movie texture of the bytes, ready to play once they are downloaded (nothing plays).
        public MovieTexture movie
        {
            get
            {
                if (m_Movie == null)
                    m_Movie = new MovieTexture(() => m_Done && error == null);
                return m_Movie;
            }
        }

        /// Stops the request if it still runs.
        public void Dispose()
        {
            HttpWebRequest req;
            lock (m_Lock)
            {
                m_Disposed = true;
                req = m_Request;
            }
            if (req != null && !m_Done)
            {
                try
                {
                    req.Abort();
                }
                catch (Exception)
                {
                }
            }
        }

        internal static string FileName(string url)
        {
            if (string.IsNullOrEmpty(url))
                return "bundle";
            string p = url;
            int q = p.IndexOfAny(new char[] { '?', '#' });
            if (q >= 0)
                p = p.Substring(0, q);
            p = p.Replace('\\', '/').TrimEnd('/');
            string n = p.Substring(p.LastIndexOf('/') + 1);
            int dot = n.IndexOf('.');
            if (dot > 0)
                n = n.Substring(0, dot);
            n = Uri.UnescapeDataString(n);
            return n.Length > 0 ? n : "bundle";
        }

        // ---- escaping ----

        /// Escapes for a URL: unreserved characters stay, a space becomes '+', the rest %XX of its UTF-8 bytes.
        public static string EscapeURL(string s)
        {
            return EscapeURL(s, Encoding.UTF8);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null)
                return null;
            if (s.Length == 0)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
                    sb.Append(c);
                else if (c == ' ')
                    sb.Append('+');
                else
                    sb.Append('%').Append(((int)b).ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
