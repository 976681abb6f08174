// Part of the small working replacement of the program's web service: the HttpListener on 127.0.0.1.
// POST (or GET) <server>/diy3d/json.html with a form field tradeId is handed to the handler of that
// tradeId (Trades.Table); any other GET serves a file of the data folder (DataDir), of the upgrade
// folder (/upgrade/...) or of the store folder (/store/...). A POST of a picture (form field imageData,
// base64, as the program's snapshot sends it) to /store/snapshots/<name> keeps it there. In a served
// .txt file (a furniture group's BatchLoad text) "{server}" stands for this server's base URL, as the
// models' URLs in it are absolute.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace Server
{
    public class WebService
    {
        public const string JsonPath = "diy3d/json.html";

        /// Read-only data: config_Client.xml, pictures, bundles, and the data files of the handlers (service/).
        public string DataDir;
        /// The store folder (Store: the render jobs), served under /store/.
        public string StoreDir;
        /// Upgrade packages, <UpgradeDir>/<type>/<version>.zip (type "1" main program, "2" updater), served
        /// under /upgrade/. Unset, it is <DataDir>/upgrade.
        public string UpgradeDir
        {
            get { return string.IsNullOrEmpty(upgradeDir) ? Path.Combine(DataDir, "upgrade") : upgradeDir; }
            set { upgradeDir = value; }
        }
        string upgradeDir;

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
        public string JsonUrl { get { return BaseUrl + JsonPath; } }

        public DataFiles Data { get; private set; }
        public Store Store { get; private set; }
        public Sessions Sessions { get; private set; }

        readonly Dictionary<string, Func<Call, JsonData>> handlers;
        HttpListener listener;
        Thread thread;

        public WebService()
        {
            string root = Path.GetDirectoryName(typeof(WebService).Assembly.Location);
            DataDir = Path.Combine(root, "data");
            StoreDir = Path.Combine(root, "store");
            handlers = Trades.Table();
        }

        /// Starts listening on 127.0.0.1:port; port 0 picks a free port (see Port, BaseUrl).
        public void Start(int port)
        {
            if (listener != null)
            {
                throw new InvalidOperationException("already started");
            }
            Data = new DataFiles(DataDir);
            Store = new Store(StoreDir, Data);
            Sessions = new Sessions(Data.User.userName);
            for (int tries = 0; ; tries++)
            {
                int p = port != 0 ? port : FreePort();
                HttpListener l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    l.Start();
                }
                catch (Exception)
                {
                    l.Close();
                    if (port != 0 || tries >= 5)
                    {
                        throw;
                    }
                    continue;
                }
                Port = p;
                listener = l;
                break;
            }
            thread = new Thread(Loop);
            thread.IsBackground = true;
            thread.Name = "WebService";
            thread.Start();
        }

        public void Stop()
        {
            HttpListener l = listener;
            listener = null;
            if (l == null)
            {
                return;
            }
            try
            {
                l.Stop();
                l.Close();
            }
            catch (Exception)
            {
            }
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join(2000);
            }
            thread = null;
        }

        /// Adds or replaces the handler of a tradeId.
        public void Register(string tradeId, Func<Call, JsonData> handler)
        {
            lock (handlers)
            {
                handlers[tradeId] = handler;
            }
        }

        static int FreePort()
        {
            TcpListener t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        void Loop()
        {
            HttpListener l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = l.GetContext();
                }
                catch (Exception)
                {
                    break;
                }
                ThreadPool.QueueUserWorkItem(delegate { Serve(ctx); });
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
                if (path == JsonPath || path == "core/" + JsonPath)
                {
                    ServeJson(ctx);
                }
                else if (ctx.Request.HttpMethod == "POST" && path.StartsWith("store/" + Store.SnapshotsFolder + "/"))
                {
                    Form form = new Form();
                    form.AddUrlEncoded(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                    Store.SaveSnapshot(WebUtility.UrlDecode(path.Substring(path.LastIndexOf('/') + 1)), Convert.FromBase64String(form.Get("imageData")));
                    Send(ctx, 200, "text/plain; charset=UTF-8", Encoding.UTF8.GetBytes("ok"));
                }
                else if (ctx.Request.HttpMethod == "GET" || ctx.Request.HttpMethod == "HEAD")
                {
                    ServeFile(ctx, WebUtility.UrlDecode(path));
                }
                else
                {
                    Send(ctx, 405, "text/plain; charset=UTF-8", Encoding.UTF8.GetBytes("Method not allowed"));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("WebService: " + e);
                try
                {
                    Send(ctx, 500, "text/plain; charset=UTF-8", Encoding.UTF8.GetBytes(e.Message));
                }
                catch (Exception)
                {
                }
            }
        }

        void ServeJson(HttpListenerContext ctx)
        {
            Form form = new Form();
            form.AddUrlEncoded(ctx.Request.Url.Query.TrimStart('?'));
            using (MemoryStream ms = new MemoryStream())
            {
                ctx.Request.InputStream.CopyTo(ms);
                form.AddUrlEncoded(Encoding.UTF8.GetString(ms.ToArray()));
            }
            Cookie c = ctx.Request.Cookies["JSESSIONID"];
            Call call = new Call(this, form, c != null ? c.Value : null, BaseOf(ctx.Request));
            JsonData reply = Handle(call);
            if (!string.IsNullOrEmpty(call.NewSessionId))
            {
                ctx.Response.AppendHeader("Set-Cookie", "JSESSIONID=" + call.NewSessionId + "; Path=/");
            }
            Send(ctx, 200, "application/json; charset=UTF-8", Encoding.UTF8.GetBytes(Reply.ToJson(reply)));
        }

        /// Runs the handler of the call's tradeId; an unknown tradeId or a failing handler gives a failure reply.
        public JsonData Handle(Call call)
        {
            string tradeId = call.Form.Get("tradeId");
            Func<Call, JsonData> h;
            lock (handlers)
            {
                handlers.TryGetValue(tradeId, out h);
            }
            if (h == null)
            {
                return Reply.Fail(Reply.UnknownTrade, "unknown tradeId '" + tradeId + "'");
            }
            try
            {
                return h(call);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("WebService " + tradeId + ": " + e);
                return Reply.Fail(Reply.Error, tradeId + " failed: " + e.Message);
            }
        }

        /// "http://host:port/" as the client addressed this server.
        static string BaseOf(HttpListenerRequest r)
        {
            return r.Url.GetLeftPart(UriPartial.Authority) + "/";
        }

        void ServeFile(HttpListenerContext ctx, string path)
        {
            string file = Resolve(path);
            if (file == null)
            {
                Send(ctx, 404, "text/plain; charset=UTF-8", Encoding.UTF8.GetBytes("Not found: /" + path));
                return;
            }
            byte[] body = File.ReadAllBytes(file);
            if (Path.GetExtension(file).ToLowerInvariant() == ".txt")
            {
                body = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(body).Replace("{server}", BaseOf(ctx.Request)));
            }
            Send(ctx, 200, ContentType(file), body);
        }

        /// The file a GET path names, or null. "core/" in front is optional (the client asks
        /// /core/upload/... for hosts other than its own).
        public string Resolve(string path)
        {
            if (path.StartsWith("core/"))
            {
                string f = Resolve(path.Substring(5));
                if (f != null)
                {
                    return f;
                }
            }
            if (path.StartsWith("upgrade/"))
            {
                return Under(UpgradeDir, path.Substring(8));
            }
            if (path.StartsWith("store/"))
            {
                return Under(StoreDir, path.Substring(6));
            }
            return Under(DataDir, path);
        }

        static string Under(string root, string rel)
        {
            if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(rel))
            {
                return null;
            }
            string full = Path.GetFullPath(Path.Combine(root, rel));
            string r = Path.GetFullPath(root).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            if (!full.StartsWith(r, StringComparison.Ordinal) || !File.Exists(full))
            {
                return null;
            }
            return full;
        }

        static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".xml": return "text/xml; charset=UTF-8";
                case ".json": return "application/json; charset=UTF-8";
                case ".txt": return "text/plain; charset=UTF-8";
                case ".html": return "text/html; charset=UTF-8";
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
                case ".zip": return "application/zip";
                default: return "application/octet-stream";
            }
        }

        static void Send(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            HttpListenerResponse r = ctx.Response;
            r.StatusCode = status;
            r.ContentType = type;
            r.ContentLength64 = body.Length;
            if (ctx.Request.HttpMethod != "HEAD")
            {
                r.OutputStream.Write(body, 0, body.Length);
            }
            r.OutputStream.Close();
            r.Close();
        }
    }
}
