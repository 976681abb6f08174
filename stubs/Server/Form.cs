// Part of the small working replacement of the program's web service: the fields of a request, read as
// application/x-www-form-urlencoded whatever the Content-Type says. A name may repeat (modelId x n).
using System.Collections.Generic;
using System.Net;

namespace Server
{
    public class Form
    {
        readonly Dictionary<string, List<string>> fields = new Dictionary<string, List<string>>();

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
                Add(name, value);
            }
        }

        public void Add(string name, string value)
        {
            List<string> list;
            if (!fields.TryGetValue(name, out list))
            {
                list = new List<string>();
                fields.Add(name, list);
            }
            list.Add(value);
        }

        public bool Has(string name)
        {
            return fields.ContainsKey(name);
        }

        /// The first value of the field, or "" when it is absent.
        public string Get(string name)
        {
            List<string> list;
            return fields.TryGetValue(name, out list) && list.Count > 0 ? list[0] : "";
        }

        /// Every value of a repeated field, in order.
        public List<string> GetAll(string name)
        {
            List<string> list;
            return fields.TryGetValue(name, out list) ? new List<string>(list) : new List<string>();
        }

        /// The field as an int, or def when it is absent or no number.
        public int GetInt(string name, int def)
        {
            int i;
            return int.TryParse(Get(name).Trim(), out i) ? i : def;
        }
    }
}
