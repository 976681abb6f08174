// Part of the small working replacement of the program's web service: the 3D view's catalogue. Models
// (service/models.json) are listed by class, the class sent or any class below it in the class tree;
// sky skins (skins.json) have no class; the parts of a model and the materials allowed for each part
// come from parts.json. Paths in the data files become absolute URLs on this server.
using System.Collections.Generic;
using LitJson;

namespace Server
{
    public static class Catalogue
    {
        public const int PageSize = 4;

        static readonly string[] ModelKeys = { "modelId", "productId", "modelName", "modelDesc", "price", "length", "width", "height", "rise", "centerPosition", "classId1", "meterialFlag", "posFlag", "modelFlag", "lastUpdateTime" };

        /// classId, currPage: modelList, the models of that class and of the classes below it.
        public static JsonData QueryModelList(Call c)
        {
            List<string> classes = new List<string>();
            Below(c.Data.Classes, c.Form.Get("classId").Trim(), false, classes);
            List<JsonData> items = new List<JsonData>();
            for (int i = 0; i < c.Data.Models.Count; i++)
            {
                JsonData m = c.Data.Models[i];
                if (!classes.Contains(Store.Field(m, "classId1")))
                {
                    continue;
                }
                JsonData o = Reply.Object();
                foreach (string k in ModelKeys)
                {
                    o[k] = Store.Field(m, k);
                }
                o["imageUrl"] = c.Url(Store.Field(m, "imageUrl"));
                o["windowUrl"] = c.Url(Store.Field(m, "windowUrl"));
                o["androidUrl"] = c.Url(Store.Field(m, "androidUrl"));
                o["url"] = c.Url(Store.Field(m, "url"));
                items.Add(o);
            }
            return Reply.Page(Reply.Ok(), "modelList", items, c.Form, PageSize);
        }

        /// The class id and every class below it (none when the id is not in the tree).
        static void Below(JsonData tree, string id, bool inside, List<string> found)
        {
            for (int i = 0; tree != null && tree.IsArray && i < tree.Count; i++)
            {
                bool take = inside || Store.Field(tree[i], "id") == id;
                if (take)
                {
                    found.Add(Store.Field(tree[i], "id"));
                }
                if (tree[i].Keys.Contains("subClass"))
                {
                    Below(tree[i]["subClass"], id, take, found);
                }
            }
        }

        /// currPage: clientSkinList, the sky skins.
        public static JsonData QueryClientSkinList(Call c)
        {
            List<JsonData> items = new List<JsonData>();
            for (int i = 0; i < c.Data.Skins.Count; i++)
            {
                JsonData s = c.Data.Skins[i];
                JsonData o = Reply.Object();
                o["skinId"] = Store.Field(s, "skinId");
                o["skinDesc"] = Store.Field(s, "skinDesc");
                o["skinUrl"] = c.Url(Store.Field(s, "skinUrl"));
                o["imageUrl"] = c.Url(Store.Field(s, "imageUrl"));
                items.Add(o);
            }
            return Reply.Page(Reply.Ok(), "clientSkinList", items, c.Form, PageSize);
        }

        /// modelId: partList, the parts of the model (partName is the sub-object's name in its bundle).
        public static JsonData QueryPartList(Call c)
        {
            JsonData list = Reply.Array();
            foreach (JsonData p in PartsOf(c, c.Form.Get("modelId")))
            {
                JsonData o = Reply.Object();
                o["partId"] = Store.Field(p, "partId");
                o["partName"] = Store.Field(p, "partName");
                list.Add(o);
            }
            JsonData r = Reply.Ok();
            r["partList"] = list;
            return r;
        }

        /// modelId, partId: materialList, the materials allowed for that part.
        public static JsonData QueryMaterialList(Call c)
        {
            JsonData list = Reply.Array();
            foreach (JsonData p in PartsOf(c, c.Form.Get("modelId")))
            {
                if (Store.Field(p, "partId") != c.Form.Get("partId") || !p.Keys.Contains("materialList"))
                {
                    continue;
                }
                for (int i = 0; i < p["materialList"].Count; i++)
                {
                    JsonData m = p["materialList"][i];
                    JsonData o = Reply.Object();
                    o["imageUrl"] = c.Url(Store.Field(m, "imageUrl"));
                    o["materialUrl"] = c.Url(Store.Field(m, "materialUrl"));
                    o["materialDesc"] = Store.Field(m, "materialDesc");
                    list.Add(o);
                }
            }
            JsonData r = Reply.Ok();
            r["materialList"] = list;
            return r;
        }

        static List<JsonData> PartsOf(Call c, string modelId)
        {
            List<JsonData> r = new List<JsonData>();
            for (int i = 0; i < c.Data.Parts.Count; i++)
            {
                if (Store.Field(c.Data.Parts[i], "modelId") == modelId)
                {
                    r.Add(c.Data.Parts[i]);
                }
            }
            return r;
        }
    }
}
