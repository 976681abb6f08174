// Part of the small working replacement of the program's web service: the calls of the UI hub's windows
// (NGUICommUIController): feedback, the products sold for the models of a design and the shop cart.
using System;
using System.Collections.Generic;
using LitJson;

namespace Server
{
    public static class Hub
    {
        static readonly string[] ProductKeys = { "modelId", "productId", "productName", "brand", "caizhi", "image", "price" };

        /// feedback, trueName, contact: kept with the user and the time.
        public static JsonData SaveFeedback(Call c)
        {
            JsonData e = Reply.Object();
            e["user"] = c.User;
            e["time"] = Reply.Date(DateTime.Now);
            foreach (string k in new[] { "feedback", "trueName", "contact" })
            {
                e[k] = c.Form.Get(k);
            }
            c.Store.AddFeedback(e);
            return Reply.Ok();
        }

        /// modelId x n: productList, the products sold for those models (in the order the ids came).
        public static JsonData QueryProductList(Call c)
        {
            JsonData list = Reply.Array();
            foreach (string mid in c.Form.GetAll("modelId"))
            {
                for (int i = 0; i < c.Data.Products.Count; i++)
                {
                    JsonData p = c.Data.Products[i];
                    if (Store.Field(p, "modelId") != mid)
                    {
                        continue;
                    }
                    JsonData o = Reply.Object();
                    foreach (string k in ProductKeys)
                    {
                        o[k] = Store.Field(p, k);
                    }
                    o["image"] = c.Url(Store.Field(p, "image"));
                    list.Add(o);
                }
            }
            JsonData r = Reply.Ok();
            r["productList"] = list;
            return r;
        }

        /// productId x n as "<productId>_<quantity>": added to the user's cart; shopCartUrl is the
        /// cart page's path. A value that is not a known product with a whole quantity is refused.
        public static JsonData AddToShopCart(Call c)
        {
            Dictionary<string, int> quantities = new Dictionary<string, int>();
            foreach (string v in c.Form.GetAll("productId"))
            {
                int cut = v.LastIndexOf('_');
                int q;
                string id = cut < 0 ? v : v.Substring(0, cut);
                if (cut < 0 || !int.TryParse(v.Substring(cut + 1), out q) || q <= 0 || ProductOf(c, id) == null)
                {
                    return Cart(Reply.Fail(Reply.Refused, "not a product and quantity: " + v), "");
                }
                int had;
                quantities.TryGetValue(id, out had);
                quantities[id] = had + q;
            }
            if (quantities.Count == 0)
            {
                return Cart(Reply.Fail(Reply.Refused, "no product"), "");
            }
            return Cart(Reply.Ok(), c.Store.AddToCart(c.User, quantities, id => Store.Field(ProductOf(c, id), "productName")));
        }

        static JsonData ProductOf(Call c, string productId)
        {
            for (int i = 0; i < c.Data.Products.Count; i++)
            {
                if (Store.Field(c.Data.Products[i], "productId") == productId)
                {
                    return c.Data.Products[i];
                }
            }
            return null;
        }

        static JsonData Cart(JsonData r, string path)
        {
            r["shopCartUrl"] = path;
            return r;
        }
    }
}
