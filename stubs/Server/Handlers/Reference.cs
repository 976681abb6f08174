// Part of the small working replacement of the program's web service: the reference data the program
// loads at start (Config): areas, the class tree, notices and the weather of the default city.
using System;
using System.Collections.Generic;
using LitJson;

namespace Server
{
    public static class Reference
    {
        public const int NoticePageSize = 10;

        /// No areaId: the provinces; areaId: its cities or districts.
        public static JsonData QueryAreaList(Call c)
        {
            JsonData list = Reply.Array();
            foreach (DataFiles.Area a in c.Data.Children(c.Form.Get("areaId").Trim()))
            {
                JsonData o = Reply.Object();
                o["areaId"] = a.Id;
                o["areaName"] = a.Name;
                list.Add(o);
            }
            JsonData r = Reply.Ok();
            r["areaList"] = list;
            return r;
        }

        /// subClass: the tree of classes (id, name, level "0"/"1"/"2", parentId, subClass).
        public static JsonData QueryAllClass(Call c)
        {
            JsonData r = Reply.Ok();
            r["subClass"] = Reply.Strings(c.Data.Classes);
            return r;
        }

        /// Notices, paged: clientMessageList [{msgId, msgTitle, msgUrl, addTime}].
        public static JsonData QueryClientMessageList(Call c)
        {
            List<JsonData> items = new List<JsonData>();
            for (int i = 0; i < c.Data.Notices.Count; i++)
            {
                JsonData n = c.Data.Notices[i];
                JsonData o = Reply.Object();
                o["msgId"] = Store.Field(n, "msgId");
                o["msgTitle"] = Store.Field(n, "msgTitle");
                o["msgUrl"] = c.Url(Store.Field(n, "msgUrl"));
                o["addTime"] = Store.Field(n, "addTime");
                items.Add(o);
            }
            return Reply.Page(Reply.Ok(), "clientMessageList", items, c.Form, NoticePageSize);
        }

        /// The weather of the default city (a city code of the area list).
        public static JsonData QueryCityWeather(Call c)
        {
            JsonData r = Reply.Ok();
            JsonData w = c.Data.Weather;
            foreach (string k in new[] { "city", "cityName", "temp1", "weather1", "wind1", "temp2", "weather2", "wind2", "temp3", "weather3", "wind3" })
            {
                r[k] = Store.Field(w, k);
            }
            string sys = Store.Field(w, "sysTime");
            r["sysTime"] = sys.Length > 0 ? sys : Reply.Date(DateTime.Now);
            return r;
        }
    }
}
