// Part of the small working replacement of the program's web service: the fields of a request, read as
// application/x-www-form-urlencoded whatever the Content-Type says. A name may repeat (modelId x n,
// productId x n): every value is kept, in order.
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
                List<string> values;
                if (!fields.TryGetValue(name, out values))
                {
                    values = new List<string>();
                    fields.Add(name, values);
                }
                values.Add(value);
            }
        }

        public bool Has(string name)
        {
            return fields.ContainsKey(name);
        }

        /// The first value of the field, or "" when it is absent.
        public string Get(string name)
        {
            List<string> values;
            return fields.TryGetValue(name, out values) ? values[0] : "";
        }

        /// Every value of the field in the order sent (none when it is absent).
        public List<string> GetAll(string name)
        {
            List<string> values;
            return fields.TryGetValue(name, out values) ? new List<string>(values) : new List<string>();
        }

        /// The field as an int, or def when it is absent or no number.
        public int GetInt(string name, int def)
        {
            int i;
            return int.TryParse(Get(name).Trim(), out i) ? i : def;
        }
    }
}
