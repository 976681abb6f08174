// Part of the small working replacement of the program's web service: render jobs of the signed-in user.
using System.Collections.Generic;
using LitJson;

namespace Server
{
    public static class Renders
    {
        public const int PageSize = 10;

        static readonly string[] Keys = { "renderingId", "renderingName", "renderingXmlFile", "roomId", "roomName", "addTime", "status", "refuseDesc", "startTime", "finishTime", "videoOggUrl", "videoOggLength", "imageCount", "solidImageCount" };

        /// renderingList, paged (currPage below 1 is the first page). A job with imageCount "0" is pending.
        public static JsonData QueryPendingRenderingList(Call c)
        {
            List<JsonData> items = new List<JsonData>();
            foreach (JsonData j in c.Store.RendersOf(c.User))
            {
                JsonData o = Reply.Object();
                foreach (string k in Keys)
                {
                    o[k] = Store.Field(j, k);
                }
                o["renderingXmlFile"] = c.Url(Store.Field(j, "renderingXmlFile"));
                o["videoOggUrl"] = c.Url(Store.Field(j, "videoOggUrl"));
                if (o["imageCount"].ToString() == "")
                {
                    o["imageCount"] = "0";
                }
                if (o["solidImageCount"].ToString() == "")
                {
                    o["solidImageCount"] = "0";
                }
                items.Add(o);
            }
            return Reply.Page(Reply.Ok(), "renderingList", items, c.Form, PageSize);
        }
    }
}
