// Part of the small working replacement of the program's web service: the store folder (served under
// /store/). The render jobs are read from renders.json there, else from the data folder's
// service/renders.json. The feedback sent is kept in feedback.json, and each user's shop cart (product
// id -> quantity) in cart/<user>.html, a plain page. Each room the program saves lives in its own folder
// rooms/<roomId>/: room.json (its fields and its owner), plan.xml and picture.png.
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

        readonly string rooms;
        readonly List<JsonData> renders = new List<JsonData>();
        readonly List<JsonData> feedback = new List<JsonData>();
        readonly Dictionary<string, SortedDictionary<string, int>> carts = new Dictionary<string, SortedDictionary<string, int>>();
        readonly string dir;

        public Store(string dir, DataFiles data)
        {
            this.dir = dir;
            Directory.CreateDirectory(dir);
            rooms = Path.Combine(dir, RoomsFolder);
            Directory.CreateDirectory(rooms);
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
