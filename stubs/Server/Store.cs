// Part of the small working replacement of the program's web service: the store folder (served under
// /store/). The render jobs are read from renders.json there, else from the data folder's
// service/renders.json; the jobs added are written back to renders.json. The render farm is not rebuilt:
// each job's results are blank placeholders in renders/<renderingId>/ (still<k>.png, pano<k>_<face>.png
// for the six cube faces, video.ogg), beside the plan.xml a new job was sent. The feedback sent is kept in feedback.json, and each user's shop cart (product
// id -> quantity) in cart/<user>.html, a plain page. Each room the program saves lives in its own folder
// rooms/<roomId>/: room.json (its fields and its owner), plan.xml and picture.png. Pictures posted by
// the program's snapshot are kept in snapshots/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using LitJson;

namespace Server
{
    public class Store
    {
        public const string RoomsFolder = "rooms";
        public const string PlanFile = "plan.xml";
        public const string PictureFile = "picture.png";
        public const string RendersFolder = "renders";
        public const string VideoFile = "video.ogg";
        public const int CubeFaces = 6;
        public const string SnapshotsFolder = "snapshots";

        readonly string rooms;
        readonly List<JsonData> renders = new List<JsonData>();
        readonly List<JsonData> feedback = new List<JsonData>();
        readonly Dictionary<string, SortedDictionary<string, int>> carts = new Dictionary<string, SortedDictionary<string, int>>();
        readonly string dir;
        readonly byte[] blank;

        public Store(string dir, DataFiles data)
        {
            this.dir = dir;
            Directory.CreateDirectory(dir);
            rooms = Path.Combine(dir, RoomsFolder);
            Directory.CreateDirectory(rooms);
            string f = Path.Combine(dir, "renders.json");
            JsonData list = File.Exists(f) ? Reply.Strings(JsonMapper.ToObject(File.ReadAllText(f, Encoding.UTF8))) : data.Renders;
            blank = File.ReadAllBytes(Path.Combine(data.Dir, "../upload/images/blank.png"));
            for (int i = 0; i < list.Count; i++)
            {
                renders.Add(list[i]);
                RenderResults(list[i]);
            }
        }

        /// Stores a new render job (fields with "owner", the plan XML it was sent) with its results, a
        /// video among them when asked; returns its renderingId.
        public string AddRender(JsonData job, byte[] xml, bool video)
        {
            lock (renders)
            {
                int id = 1;
                renders.ForEach(j => id = Math.Max(id, int.Parse(Field(j, "renderingId")) + 1));
                job["renderingId"] = id.ToString();
                Directory.CreateDirectory(Path.Combine(dir, RendersFolder, id.ToString()));
                File.WriteAllBytes(Path.Combine(dir, RendersFolder, id.ToString(), PlanFile), xml);
                job["renderingXmlFile"] = RenderPath(id.ToString(), PlanFile);
                job["videoOggUrl"] = video ? RenderPath(id.ToString(), VideoFile) : "";
                RenderResults(job);
                renders.Add(job);
                JsonData all = Reply.Array();
                renders.ForEach(j => all.Add(j));
                File.WriteAllText(Path.Combine(dir, "renders.json"), Reply.ToJson(all), Encoding.UTF8);
                return id.ToString();
            }
        }

        /// The render job of that id when it is the user's, else null.
        public JsonData RenderOf(string user, string renderingId)
        {
            lock (renders)
            {
                return RendersOf(user).Find(j => Field(j, "renderingId") == renderingId);
            }
        }

        /// Writes the job's placeholder results: its imageCount stills, its solidImageCount panoramas
        /// and, when it has one, its video.
        void RenderResults(JsonData job)
        {
            string id = Field(job, "renderingId");
            string d = Path.Combine(dir, RendersFolder, id);
            Directory.CreateDirectory(d);
            for (int k = 1; k <= int.Parse(Field(job, "imageCount")); k++)
            {
                File.WriteAllBytes(Path.Combine(d, StillFile(k)), blank);
            }
            for (int k = 1; k <= int.Parse(Field(job, "solidImageCount")); k++)
            {
                for (int face = 1; face <= CubeFaces; face++)
                {
                    File.WriteAllBytes(Path.Combine(d, PanoFile(k, face)), blank);
                }
            }
            if (Field(job, "videoOggUrl") != "")
            {
                File.WriteAllText(Path.Combine(d, VideoFile), "placeholder Ogg video of render " + id + "\n");
            }
        }

        public static string StillFile(int k)
        {
            return "still" + k + ".png";
        }

        public static string PanoFile(int k, int face)
        {
            return "pano" + k + "_" + face + ".png";
        }

        /// The store path of a render job's file, as served under /store/.
        public static string RenderPath(string renderingId, string file)
        {
            return "store/" + RendersFolder + "/" + renderingId + "/" + file;
        }

        /// The render jobs of one user, oldest first.
        public List<JsonData> RendersOf(string user)
        {
            lock (renders)
            {
                return renders.FindAll(j => Field(j, "owner") == user);
            }
        }

        /// Keeps one feedback (with its user and time) and writes every one kept to feedback.json.
        public void AddFeedback(JsonData entry)
        {
            lock (feedback)
            {
                feedback.Add(entry);
                JsonData all = Reply.Array();
                feedback.ForEach(e => all.Add(e));
                File.WriteAllText(Path.Combine(dir, "feedback.json"), Reply.ToJson(all), Encoding.UTF8);
            }
        }

        /// Adds the quantities to the user's cart and writes its page; returns the page's path on the server.
        public string AddToCart(string user, Dictionary<string, int> quantities, Func<string, string> nameOf)
        {
            lock (carts)
            {
                SortedDictionary<string, int> cart;
                if (!carts.TryGetValue(user, out cart))
                {
                    cart = new SortedDictionary<string, int>();
                    carts.Add(user, cart);
                }
                foreach (KeyValuePair<string, int> q in quantities)
                {
                    int had;
                    cart.TryGetValue(q.Key, out had);
                    cart[q.Key] = had + q.Value;
                }
                StringBuilder page = new StringBuilder("<html><body><h1>" + SecurityElement.Escape(user) + "</h1><table>\n");
                foreach (KeyValuePair<string, int> item in cart)
                {
                    page.Append("<tr><td>" + SecurityElement.Escape(item.Key) + "</td><td>" + SecurityElement.Escape(nameOf(item.Key)) + "</td><td>" + item.Value + "</td></tr>\n");
                }
                Directory.CreateDirectory(Path.Combine(dir, "cart"));
                File.WriteAllText(Path.Combine(dir, "cart", user + ".html"), page.Append("</table></body></html>\n").ToString(), Encoding.UTF8);
                return "/store/cart/" + Uri.EscapeDataString(user) + ".html";
            }
        }

        /// Stores a new room (fields with "owner", the plan XML, the picture); returns its roomId.
        public string AddRoom(JsonData room, byte[] xml, byte[] picture)
        {
            lock (rooms)
            {
                int id = 1;
                foreach (string d in Directory.GetDirectories(rooms))
                {
                    int n;
                    if (int.TryParse(Path.GetFileName(d), out n) && n >= id)
                    {
                        id = n + 1;
                    }
                }
                room["roomId"] = id.ToString();
                Directory.CreateDirectory(Path.Combine(rooms, room["roomId"].ToString()));
                SaveRoom(room, xml, picture);
                return room["roomId"].ToString();
            }
        }

        /// Writes the room's fields, and its plan and picture when given (null keeps the file).
        public void SaveRoom(JsonData room, byte[] xml, byte[] picture)
        {
            lock (rooms)
            {
                string dir = Path.Combine(rooms, room["roomId"].ToString());
                File.WriteAllText(Path.Combine(dir, "room.json"), room.ToJson(), Encoding.UTF8);
                if (xml != null)
                {
                    File.WriteAllBytes(Path.Combine(dir, PlanFile), xml);
                }
                if (picture != null)
                {
                    File.WriteAllBytes(Path.Combine(dir, PictureFile), picture);
                }
            }
        }

        /// Keeps a posted picture as snapshots/<name>.
        public void SaveSnapshot(string name, byte[] picture)
        {
            Directory.CreateDirectory(Path.Combine(dir, SnapshotsFolder));
            File.WriteAllBytes(Path.Combine(dir, SnapshotsFolder, name), picture);
        }

        /// The room's fields, or null when there is no such room.
        public JsonData Room(string roomId)
        {
            int n;
            string f = int.TryParse(roomId, out n) ? Path.Combine(rooms, n + "/room.json") : null;
            lock (rooms)
            {
                return f != null && File.Exists(f) ? JsonMapper.ToObject(File.ReadAllText(f, Encoding.UTF8)) : null;
            }
        }

        /// Every room, newest first.
        public List<JsonData> Rooms()
        {
            List<JsonData> all = new List<JsonData>();
            lock (rooms)
            {
                foreach (string d in Directory.GetDirectories(rooms))
                {
                    JsonData room = Room(Path.GetFileName(d));
                    if (room != null)
                    {
                        all.Add(room);
                    }
                }
            }
            all.Sort((a, b) => int.Parse(Field(b, "roomId")).CompareTo(int.Parse(Field(a, "roomId"))));
            return all;
        }

        public void DeleteRoom(string roomId)
        {
            lock (rooms)
            {
                Directory.Delete(Path.Combine(rooms, int.Parse(roomId).ToString()), true);
            }
        }

        /// The store path of a room's file, as served under /store/.
        public static string RoomPath(string roomId, string file)
        {
            return "store/" + RoomsFolder + "/" + roomId + "/" + file;
        }

        public static string Field(JsonData o, string key)
        {
            return o != null && o.IsObject && o.Keys.Contains(key) && o[key] != null ? o[key].ToString() : "";
        }
    }
}
