// Part of the small working replacement of the program's web service: render jobs of the signed-in user.
// addRendering keeps a job with the plan XML it was sent; the render farm is not rebuilt: the job is
// finished at once with blank placeholder results (Store), a still and a panorama of six cube faces for
// each render camera of the plan (senenRender) when its renderType names StaticFrame and Panorama, and a
// video when it names Animation. The lists of a job's stills and panoramas are paged as its list is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LitJson;

namespace Server
{
    public static class Renders
    {
        public const int PageSize = 10;
        public const string Finished = "2";
        public const int VideoSecondsPerCamera = 5;
        public const string NoSuchRender = "渲染不存在 (no such render)";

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

        /// roomId, renderingName, xmlFile (base64 plan XML) -> renderingId.
        public static JsonData AddRendering(Call c)
        {
            byte[] xml = Convert.FromBase64String(c.Form.Get("xmlFile"));
            XmlDocument doc = new XmlDocument();
            doc.Load(new MemoryStream(xml));
            XmlElement render = doc.GetElementsByTagName("senenRender")[0] as XmlElement;
            string types = render != null ? render.GetAttribute("renderType") : "";
            int cameras = render != null ? render.SelectNodes("CameraInfo").Count : 0;
            bool video = types.Contains("Animation");
            JsonData job = Reply.Object();
            job["owner"] = c.User;
            job["renderingName"] = c.Form.Get("renderingName");
            job["roomId"] = c.Form.Get("roomId");
            job["roomName"] = Store.Field(c.Store.Room(c.Form.Get("roomId")), "roomName");
            job["addTime"] = job["startTime"] = job["finishTime"] = Reply.Date(DateTime.Now);
            job["status"] = Finished;
            job["refuseDesc"] = "";
            job["imageCount"] = (types.Contains("StaticFrame") ? cameras : 0).ToString();
            job["solidImageCount"] = (types.Contains("Panorama") ? cameras : 0).ToString();
            job["videoOggLength"] = TimeSpan.FromSeconds(video ? cameras * VideoSecondsPerCamera : 0).ToString(@"hh\:mm\:ss");
            JsonData r = Reply.Ok();
            r["renderingId"] = c.Store.AddRender(job, xml, video);
            return r;
        }

        /// renderingId (one of the user's jobs, else refused) -> imageList of its stills, paged.
        public static JsonData QueryPendingRenderingImage(Call c)
        {
            return Results(c, "imageCount", "imageList", delegate(JsonData job, int k)
            {
                JsonData o = Image(c, job, Store.StillFile(k));
                o["addTime"] = Store.Field(job, "finishTime");
                return o;
            });
        }

        /// renderingId -> solidImageList of its panoramas, each with its six faces by position, paged.
        public static JsonData QueryPendingRenderingSolidImage(Call c)
        {
            return Results(c, "solidImageCount", "solidImageList", delegate(JsonData job, int k)
            {
                JsonData pano = Reply.Object();
                pano["solidId"] = Store.Field(job, "renderingId") + "_" + k;
                pano["imageList"] = Reply.Array();
                for (int face = 1; face <= Store.CubeFaces; face++)
                {
                    JsonData o = Image(c, job, Store.PanoFile(k, face));
                    o["position"] = face.ToString();
                    pano["imageList"].Add(o);
                }
                return pano;
            });
        }

        /// The results 1..countKey of the job the form's renderingId names, made by `result` and paged
        /// under listKey; refused when the user has no such job.
        static JsonData Results(Call c, string countKey, string listKey, Func<JsonData, int, JsonData> result)
        {
            JsonData job = c.Store.RenderOf(c.User, c.Form.Get("renderingId"));
            if (job == null)
            {
                return Reply.Fail(Reply.Refused, NoSuchRender);
            }
            List<JsonData> items = new List<JsonData>();
            for (int k = 1; k <= int.Parse(Store.Field(job, countKey)); k++)
            {
                items.Add(result(job, k));
            }
            return Reply.Page(Reply.Ok(), listKey, items, c.Form, PageSize);
        }

        static JsonData Image(Call c, JsonData job, string file)
        {
            string id = Store.Field(job, "renderingId");
            JsonData o = Reply.Object();
            o["imageId"] = id + "_" + Path.GetFileNameWithoutExtension(file);
            o["imageUrl"] = o["smallImageUrl"] = c.Url(Store.RenderPath(id, file));
            return o;
        }
    }
}
