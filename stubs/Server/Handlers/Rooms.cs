// Part of the small working replacement of the program's web service: the plans (rooms) users save,
// kept by the Store with their owner. Save as a new room (addRoom), overwrite one (updateRoom, owner
// only), list the shared ones (shareFlag 2) or the session user's own, filtered and paged, read one
// (queryRoom) and delete one (deleteRoom, owner only). xmlUrl and imageUrl are absolute URLs of the
// room's plan XML and picture.
using System;
using System.Collections.Generic;
using LitJson;

namespace Server
{
    public static class Rooms
    {
        public const int PageSize = 8;
        public const string Shared = "2";
        public const string NoSuchRoom = "户型不存在 (no such room)";

        static readonly string[] Texts = { "roomName", "province", "city", "area", "address" };
        static readonly string[] Numbers = { "roomType", "roomDesign", "furniture", "roomStyle", "roomSpace" };

        /// roomName, province, city, area, address, furniture, roomType, roomStyle, roomSpace, roomArea,
        /// shareFlag, xmlFile, smallPicture (base64) -> roomId.
        public static JsonData AddRoom(Call c)
        {
            JsonData room = Reply.Object();
            room["owner"] = c.User;
            foreach (string k in Texts)
            {
                room[k] = c.Form.Get(k).Trim();
            }
            foreach (string k in Numbers)
            {
                room[k] = c.Form.GetInt(k, 0).ToString();
            }
            room["roomArea"] = c.Form.Get("roomArea");
            room["shareFlag"] = c.Form.Get("shareFlag");
            JsonData r = Reply.Ok();
            r["roomId"] = c.Store.AddRoom(room, Bytes(c, "xmlFile"), Bytes(c, "smallPicture"));
            return r;
        }

        /// roomId, furniture, roomArea, xmlFile, smallPicture: overwrites the owner's room.
        public static JsonData UpdateRoom(Call c)
        {
            return AsOwner(c, delegate(JsonData room)
            {
                room["furniture"] = c.Form.GetInt("furniture", 0).ToString();
                room["roomArea"] = c.Form.Get("roomArea");
                c.Store.SaveRoom(room, Bytes(c, "xmlFile"), Bytes(c, "smallPicture"));
            });
        }

        public static JsonData QueryRoomList(Call c)
        {
            return List(c, room => Store.Field(room, "shareFlag") == Shared);
        }

        public static JsonData QueryMyRoomList(Call c)
        {
            return List(c, room => Store.Field(room, "owner") == c.User);
        }

        /// roomId -> roomInfo (the fields of a list entry).
        public static JsonData QueryRoom(Call c)
        {
            JsonData room = c.Store.Room(c.Form.Get("roomId"));
            if (room == null)
            {
                return Reply.Fail(Reply.Refused, NoSuchRoom);
            }
            JsonData r = Reply.Ok();
            r["roomInfo"] = Entry(c, room);
            return r;
        }

        public static JsonData DeleteRoom(Call c)
        {
            return AsOwner(c, room => c.Store.DeleteRoom(Store.Field(room, "roomId")));
        }

        /// The rooms of `which` that match every filter the form names (a number 0 or an empty text
        /// is no filter): the numbers and the region keys exactly, address and keyword as part of
        /// the address, keyword also as part of the name. Newest first, paged.
        static JsonData List(Call c, Predicate<JsonData> which)
        {
            List<JsonData> items = new List<JsonData>();
            string address = c.Form.Get("address").Trim();
            string keyword = c.Form.Get("keyword").Trim();
            foreach (JsonData room in c.Store.Rooms())
            {
                bool match = which(room)
                    && Store.Field(room, "address").Contains(address)
                    && (Store.Field(room, "roomName").Contains(keyword) || Store.Field(room, "address").Contains(keyword));
                foreach (string k in Numbers)
                {
                    int n = c.Form.GetInt(k, 0);
                    match &= n == 0 || Store.Field(room, k) == n.ToString();
                }
                foreach (string k in new[] { "province", "city", "area" })
                {
                    match &= c.Form.Get(k).Length == 0 || Store.Field(room, k) == c.Form.Get(k);
                }
                if (match)
                {
                    items.Add(Entry(c, room));
                }
            }
            return Reply.Page(Reply.Ok(), "roomList", items, c.Form, PageSize);
        }

        static JsonData Entry(Call c, JsonData room)
        {
            JsonData o = Reply.Object();
            string id = Store.Field(room, "roomId");
            o["roomId"] = id;
            foreach (string k in Texts)
            {
                o[k] = Store.Field(room, k);
            }
            foreach (string k in Numbers)
            {
                o[k] = Store.Field(room, k);
            }
            o["roomArea"] = Store.Field(room, "roomArea");
            o["imageUrl"] = c.Url(Store.RoomPath(id, Store.PictureFile));
            o["xmlUrl"] = c.Url(Store.RoomPath(id, Store.PlanFile));
            return o;
        }

        /// Does `act` to the room the form's roomId names when it is the session user's, else refuses.
        static JsonData AsOwner(Call c, Action<JsonData> act)
        {
            JsonData room = c.Store.Room(c.Form.Get("roomId"));
            if (room == null)
            {
                return Reply.Fail(Reply.Refused, NoSuchRoom);
            }
            if (Store.Field(room, "owner") != c.User)
            {
                return Reply.Fail(Reply.Refused, "不是您的户型 (not your room)");
            }
            act(room);
            return Reply.Ok();
        }

        static byte[] Bytes(Call c, string field)
        {
            return Convert.FromBase64String(c.Form.Get(field));
        }
    }
}
