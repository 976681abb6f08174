// Part of the small working replacement of the program's web service: the start-up calls of ClientInit:
// the version check, the sign-in stand-in (one local user), licence registration (always refused) and
// logout.
using System;
using LitJson;

namespace Server
{
    public static class Startup
    {
        public const string RegisterRefused = "许可证注册不可用 (licence registration is not available)";

        /// type "2" updater, "1" main program. 4002 when no package lies in the upgrade folder, else
        /// the newest package: version, verDesc, updFlag "1", updDesc, url, md5 (of the file bytes), updTime.
        public static JsonData QueryClientVersion(Call c)
        {
            string type = c.Form.Has("type") ? c.Form.Get("type") : "1";
            Upgrade u = Upgrade.Find(c.Service.UpgradeDir, type);
            JsonData r = u == null ? Reply.Fail(Reply.NoUpgrade, "no update") : Reply.Ok();
            r["version"] = u == null ? "" : u.Version;
            r["verDesc"] = u == null ? "" : u.Version;
            r["updFlag"] = u == null ? "0" : "1";
            r["updDesc"] = u == null ? "" : u.Desc;
            r["url"] = u == null ? "" : c.Url(u.UrlPath);
            r["md5"] = u == null ? "" : u.Md5;
            r["updTime"] = u == null ? "" : Reply.Date(u.Time);
            return r;
        }

        /// The plain sign-in stand-in: any non-empty name signs in as the local user and opens a session.
        public static JsonData ClientLogin(Call c)
        {
            if (c.Form.Get("userName").Trim().Length == 0)
            {
                return Session(Reply.Fail(Reply.Refused, "user name missing"), "", c);
            }
            string id = c.Service.Sessions.Open(c.Service.Sessions.LocalUser);
            c.NewSessionId = id;
            return Session(Reply.Ok(), id, c);
        }

        /// Registration with a key and quick registration alike: refused.
        public static JsonData Register(Call c)
        {
            return Session(Reply.Fail(Reply.Refused, RegisterRefused), "", c);
        }

        public static JsonData UserLogout(Call c)
        {
            c.Service.Sessions.Close(c.SessionId);
            return Reply.Ok();
        }

        static JsonData Session(JsonData r, string id, Call c)
        {
            bool ok = id.Length > 0;
            r["jsessionid"] = id;
            r["userName"] = ok ? c.Service.Sessions.LocalUser : "";
            r["validTime"] = ok ? c.Data.User.validTime : "";
            r["sysTime"] = ok ? Reply.Date(DateTime.Now) : "";
            return r;
        }
    }
}
