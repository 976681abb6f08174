// Part of the small working replacement of the program's web service: building replies. A reply is one
// JSON object with retCode and retMsg; the client reads every key with LitJson's ToString(), so every
// scalar goes out as a JSON string (retCode "0000", not 0) and a listed key is never left out.
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

namespace Server
{
    public static class Reply
    {
        public const string Success = "0000";
        public const string NoUpgrade = "4002";
        public const string Refused = "4003";
        public const string UnknownTrade = "9001";
        public const string Error = "9999";
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public static JsonData Ok()
        {
            return Make(Success, "success");
        }

        public static JsonData Fail(string code, string msg)
        {
            return Make(code, msg);
        }

        static JsonData Make(string code, string msg)
        {
            JsonData r = Object();
            r["retCode"] = code;
            r["retMsg"] = msg;
            return r;
        }

        public static JsonData Object()
        {
            JsonData d = new JsonData();
            d.SetJsonType(JsonType.Object);
            return d;
        }

        public static JsonData Array()
        {
            JsonData d = new JsonData();
            d.SetJsonType(JsonType.Array);
            return d;
        }

        public static string Date(DateTime t)
        {
            return t.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        /// Puts one page of items into the reply under listKey, with totalPage and currPage.
        /// currPage comes from the form; absent or below 1 means the first page, past the end the last
        /// (a new search from page 2 asks page 2). An empty list is one empty page (totalPage "1"), so
        /// a client that asks for every page gets an answer.
        public static JsonData Page(JsonData reply, string listKey, List<JsonData> items, Form form, int pageSize)
        {
            int total = Math.Max(1, (items.Count + pageSize - 1) / pageSize);
            int page = Math.Min(form.GetInt("currPage", 1), total);
            if (page < 1)
            {
                page = 1;
            }
            JsonData list = Array();
            for (int i = (page - 1) * pageSize; i < items.Count && i < page * pageSize; i++)
            {
                list.Add(items[i]);
            }
            reply["totalPage"] = total.ToString();
            reply["currPage"] = page.ToString();
            reply[listKey] = list;
            return reply;
        }

        /// A deep copy with every scalar turned into a string (numbers in invariant form, booleans
        /// "1"/"0", null "").
        public static JsonData Strings(JsonData d)
        {
            if (d == null)
            {
                return new JsonData("");
            }
            if (d.IsArray)
            {
                JsonData a = Array();
                for (int i = 0; i < d.Count; i++)
                {
                    a.Add(Strings(d[i]));
                }
                return a;
            }
            if (d.IsObject)
            {
                JsonData o = Object();
                foreach (string k in d.Keys)
                {
                    o[k] = Strings(d[k]);
                }
                return o;
            }
            if (d.IsString)
            {
                return new JsonData((string)d);
            }
            if (d.IsBoolean)
            {
                return new JsonData((bool)d ? "1" : "0");
            }
            if (d.IsDouble)
            {
                return new JsonData(((double)d).ToString("R", CultureInfo.InvariantCulture));
            }
            return new JsonData(d.ToString());
        }

        public static string ToJson(JsonData reply)
        {
            return Strings(reply).ToJson();
        }
    }
}
