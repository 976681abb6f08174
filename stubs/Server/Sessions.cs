// Part of the small working replacement of the program's web service: JSESSIONID sessions. Sign-in is a
// plain stand-in serving one local user, so every session belongs to that user, and a request without
// a (known) session is served as that user too.
using System;
using System.Collections.Generic;

namespace Server
{
    public class Sessions
    {
        public readonly string LocalUser;
        readonly Dictionary<string, string> users = new Dictionary<string, string>();

        public Sessions(string localUser)
        {
            LocalUser = localUser;
        }

        public string Open(string user)
        {
            string id = Guid.NewGuid().ToString("N").ToUpperInvariant();
            lock (users)
            {
                users[id] = user;
            }
            return id;
        }

        public void Close(string id)
        {
            if (id == null)
            {
                return;
            }
            lock (users)
            {
                users.Remove(id);
            }
        }

        public string UserOf(string id)
        {
            string user;
            lock (users)
            {
                if (id != null && users.TryGetValue(id, out user))
                {
                    return user;
                }
            }
            return LocalUser;
        }
    }
}
