// Part of the small working replacement of the program's web service: the store folder (served under
// /store/). The render jobs are read from renders.json there, else from the data folder's
// service/renders.json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

namespace Server
{
    public class Store
    {
        readonly List<JsonData> renders = new List<JsonData>();

        public Store(string dir, DataFiles data)
        {
            Directory.CreateDirectory(dir);
            string f = Path.Combine(dir, "renders.json");
            JsonData list = File.Exists(f) ? Reply.Strings(JsonMapper.ToObject(File.ReadAllText(f, Encoding.UTF8))) : data.Renders;
            for (int i = 0; i < list.Count; i++)
            {
                renders.Add(list[i]);
            }
        }

        /// The render jobs of one user, oldest first.
        public List<JsonData> RendersOf(string user)
        {
            return renders.FindAll(j => Field(j, "owner") == user);
        }

        public static string Field(JsonData o, string key)
        {
            return o != null && o.IsObject && o.Keys.Contains(key) && o[key] != null ? o[key].ToString() : "";
        }
    }
}
