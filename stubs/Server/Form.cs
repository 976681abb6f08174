// Part of the small working replacement of the program's web service: the fields of a request, read as
// application/x-www-form-urlencoded whatever the Content-Type says. A name that repeats keeps its
// first value.
using System.Collections.Generic;
using System.Net;

namespace Server
{
    public class Form
    {
        readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddUrlEncoded(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                if (!fields.ContainsKey(name))
                {
                    fields.Add(name, value);
                }
            }
        }

        public bool Has(string name)
        {
            return fields.ContainsKey(name);
        }

        /// The first value of the field, or "" when it is absent.
        public string Get(string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : "";
        }

        /// The field as an int, or def when it is absent or no number.
        public int GetInt(string name, int def)
        {
            int i;
            return int.TryParse(Get(name).Trim(), out i) ? i : def;
        }
    }
}
