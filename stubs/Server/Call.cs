// Part of the small working replacement of the program's web service: one JSON call as a handler
// sees it: the form, the user it is served as, and the base URL the client used.
using System;

namespace Server
{
    public class Call
    {
        public readonly WebService Service;
        public readonly Form Form;
        /// The JSESSIONID cookie value, null when the request had none.
        public readonly string SessionId;
        /// "http://127.0.0.1:port/" as the client addressed the server.
        public readonly string BaseUrl;
        /// Set by a handler that opens a session (sent back as Set-Cookie; the client reads the reply's jsessionid).
        public string NewSessionId;

        public Call(WebService service, Form form, string sessionId, string baseUrl)
        {
            Service = service;
            Form = form;
            SessionId = sessionId;
            BaseUrl = baseUrl;
        }

        /// The user served: the session's user, else (no cookie, empty or unknown id) the local user.
        public string User
        {
            get { return Service.Sessions.UserOf(SessionId); }
        }

        public DataFiles Data
        {
            get { return Service.Data; }
        }

        public Store Store
        {
            get { return Service.Store; }
        }

        /// An absolute URL for a path on this server; absolute URLs and "" are kept.
        public string Url(string path)
        {
            if (string.IsNullOrEmpty(path) || path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return path ?? "";
            }
            return BaseUrl + path.TrimStart('/');
        }
    }
}
