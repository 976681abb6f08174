// Part of the small working replacement of the program's web service: the plain data files of the
// handlers, in <data>/service/: areas.txt (one "code name" a line; 6-digit codes, province "xx0000",
// city "xxyy00", district "xxyyzz"), classes.json (the class tree as queryAllClass answers it),
// notices.json, weather.json, renders.json (seed of the store's render jobs), products.json (the product
// sold for a model: modelId, productId, productName, brand, caizhi, image, price), user.json (the local user),
// and the 3D view's catalogue: models.json (the modelList fields, classId1 the model's class), skins.json
// and parts.json (a model's parts, each with its materialList).
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

namespace Server
{
    public class DataFiles
    {
        public class Area
        {
            public string Id;
            public string Name;
        }

        public class LocalUser
        {
            public string userName = "designer";
            public string validTime = "2099-12-31 23:59:59";
        }

        public readonly string Dir;
        public readonly List<Area> Areas = new List<Area>();
        public readonly JsonData Classes;
        public readonly JsonData Notices;
        public readonly JsonData Weather;
        public readonly JsonData Renders;
        public readonly JsonData Products;
        public readonly JsonData Models;
        public readonly JsonData Skins;
        public readonly JsonData Parts;
        public readonly LocalUser User;

        public DataFiles(string dataDir)
        {
            Dir = Path.Combine(dataDir, "service");
            string areas = Path.Combine(Dir, "areas.txt");
            if (File.Exists(areas))
            {
                foreach (string line in File.ReadAllLines(areas, Encoding.UTF8))
                {
                    string t = line.Trim();
                    int sp = t.IndexOfAny(new[] { ' ', '\t' });
                    if (t.Length == 0 || t.StartsWith("#") || sp < 0)
                    {
                        continue;
                    }
                    Areas.Add(new Area { Id = t.Substring(0, sp), Name = t.Substring(sp + 1).Trim() });
                }
            }
            Classes = Load("classes.json", true);
            Notices = Load("notices.json", true);
            Weather = Load("weather.json", false);
            Renders = Load("renders.json", true);
            Products = Load("products.json", true);
            Models = Load("models.json", true);
            Skins = Load("skins.json", true);
            Parts = Load("parts.json", true);
            string user = Path.Combine(Dir, "user.json");
            User = File.Exists(user) ? JsonMapper.ToObject<LocalUser>(File.ReadAllText(user, Encoding.UTF8)) : new LocalUser();
        }

        JsonData Load(string name, bool array)
        {
            string f = Path.Combine(Dir, name);
            if (!File.Exists(f))
            {
                return array ? Reply.Array() : Reply.Object();
            }
            return Reply.Strings(JsonMapper.ToObject(File.ReadAllText(f, Encoding.UTF8)));
        }

        /// The areas under parentId: provinces for "" (or null), the cities of a province "xx0000", the
        /// districts of a city "xxyy00"; none for anything else.
        public List<Area> Children(string parentId)
        {
            List<Area> r = new List<Area>();
            string p = parentId ?? "";
            foreach (Area a in Areas)
            {
                if (a.Id.Length != 6)
                {
                    continue;
                }
                bool take;
                if (p == "")
                {
                    take = a.Id.EndsWith("0000");
                }
                else if (p.Length == 6 && p.EndsWith("0000"))
                {
                    take = a.Id != p && a.Id.StartsWith(p.Substring(0, 2)) && a.Id.EndsWith("00");
                }
                else if (p.Length == 6 && p.EndsWith("00"))
                {
                    take = a.Id != p && a.Id.StartsWith(p.Substring(0, 4));
                }
                else
                {
                    take = false;
                }
                if (take)
                {
                    r.Add(a);
                }
            }
            return r;
        }
    }
}
