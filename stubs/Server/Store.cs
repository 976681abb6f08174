// Part of the small working replacement of the program's web service: the writable store. It keeps
// what the program sends, as files in the store folder (served under /store/). Render jobs live in
// renders.json there, seeded from the data folder's service/renders.json on first use.
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

namespace Server
{
    public class Store
    {
        public readonly string Dir;
        readonly object gate = new object();
        readonly List<JsonData> renders = new List<JsonData>();

        public Store(string dir, DataFiles data)
        {
            Dir = dir;
            Directory.CreateDirectory(dir);
            string f = Path.Combine(dir, "renders.json");
            JsonData list = File.Exists(f) ? Reply.Strings(JsonMapper.ToObject(File.ReadAllText(f, Encoding.UTF8))) : data.Renders;
            for (int i = 0; i < list.Count; i++)
            {
                renders.Add(list[i]);
            }
        }

        /// A copy of the render jobs of one user, oldest first.
        public List<JsonData> RendersOf(string user)
        {
            lock (gate)
            {
                List<JsonData> r = new List<JsonData>();
                foreach (JsonData j in renders)
                {
                    if (Field(j, "owner") == user)
                    {
                        r.Add(Reply.Strings(j));
                    }
                }
                return r;
            }
        }

        /// Adds a render job (its owner in "owner") and saves the list.
        public void AddRender(JsonData job)
        {
            lock (gate)
            {
                renders.Add(job);
                JsonData a = Reply.Array();
                foreach (JsonData j in renders)
                {
                    a.Add(j);
                }
                File.WriteAllText(Path.Combine(Dir, "renders.json"), Reply.ToJson(a), Encoding.UTF8);
            }
        }

        public static string Field(JsonData o, string key)
        {
            return o != null && o.IsObject && o.Keys.Contains(key) && o[key] != null ? o[key].ToString() : "";
        }
    }
}
