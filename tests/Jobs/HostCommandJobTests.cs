// J71-J75: the host page's commands. Each test opens the plan of PlanFile in 3D and sends its commands as
// the page does, SendMessage("UnityFun", text) to "CommScript", then reads what the host heard.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class HostCommandJobTests
{
    static void Send(string command)
    {
        // The object is looked up by name on every send. SendMessage calls UnityFun on that
        // object's components with the command text.
        GameObject.Find("CommScript").SendMessage("UnityFun", command);
    }

    static string Heard(JobRun run, string start)
    {
        // Waits up to 500 for a host call that starts with the prefix; if none arrives, the
        // failure message lists every call the host did receive.
        Assert.True(run.Until(Catalogue.Heard(run, start), 500), "the host heard " + string.Join(", ", run.HostCalls.ToArray()));
        // FindLast takes the newest matching call, so a repeated command yields its latest reply.
        string call = run.HostCalls.FindLast(c => c.StartsWith("unityExternal(" + start));
        // The unityExternal( prefix and the closing parenthesis are cut away:
        // "unityExternal(SaveImage_Fail=u)" becomes "SaveImage_Fail=u".
        return call.Substring("unityExternal(".Length, call.Length - "unityExternal()".Length);
    }

    [Fact]
    public void J71_J72_ACommandGoesByItsNameToItsManagerUnlessTheSceneIsBusy()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            string contents = run.Server.BaseUrl + "upload/unity3d/Browser/Contents/";
            // While the scene is busy the command must be dropped: after 5 frames no object list
            // has reached the host.
            Database.state.busy = true;
            Send("command=GetObjectList");
            run.Frames(5);
            Assert.DoesNotContain(run.HostCalls, c => c.Contains("object="));

            Database.state.busy = false;
            Send("command=GetObjectList");
            // Both commands are sent before any wait, and each reply is later picked out by its
            // own prefix.
            Send("command=CreateSceneObjectsXML");
            // Every loaded model, in the order their loads finished: the door and window in their holes, and the lamp.
            string[] objects = Heard(run, "object=").Substring("object=".Length).Split(new[] { ";object=" }, StringSplitOptions.None);
            // The replies come in the order the loads finished, which can vary, so both sides are
            // compared after an ordinal sort.
            Assert.Equal(new[] { "(mid=Door1;url=" + contents + "door_1.unity3d.ec;count=1)", "(mid=Lamp1;url=" + contents + "light_1.unity3d.ec;count=1)",
                "(mid=Window2;url=" + contents + "window_1.unity3d.ec;count=1)" }, objects.OrderBy(o => o, StringComparer.Ordinal));
            // There is exactly one object reply, which shows the command sent while busy never
            // produced one.
            Assert.Single(run.HostCalls, c => c.Contains("object="));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Heard(run, "SceneObjects_XML=").Substring("SceneObjects_XML=".Length));
            // Only the furniture, as a plan keeps it.
            XmlElement container = (XmlElement)doc.SelectSingleNode("info/container");
            Assert.Single(doc.SelectNodes("info/container"));
            Assert.Equal("Lamp1", container.SelectSingleNode("param/mid").InnerText);
            Assert.Equal(contents + "light_1.unity3d.ec", container.SelectSingleNode("param/url").InnerText);
            // Positions are written as x,y,z, each with six decimals.
            Assert.Equal("1.000000,0.000000,1.000000", container.SelectSingleNode("sub/subObject/position").InnerText);
        }
    }

    /// A file of the server's store, served under /store/scenes/: its URL.
    static string Stored(JobRun run, string name, string text)
    {
        // CreateDirectory does nothing if the folder already exists, so repeated calls are
        // harmless.
        Directory.CreateDirectory(Path.Combine(run.Server.StoreDir, "scenes"));
        File.WriteAllText(Path.Combine(run.Server.StoreDir, "scenes", name), text);
        return run.Server.BaseUrl + "store/scenes/" + name;
    }

    /// A scene-objects XML: a sofa twice and a table.
    static string SceneXml(JobRun run)
    {
        string catalogue = run.Server.BaseUrl + "upload/unity3d/Catalogue/";
        // The XML holds sofa 2001 at two positions and table 2002 at one.
        return Stored(run, "objects.xml", "<info>" + Container("2001", catalogue + "sofa_2001.unity3d.ec", "1,0,1", "3,0,2")
            + Container("2002", catalogue + "table_2002.unity3d.ec", "2,0,1.5") + "</info>");
    }

    static string Container(string mid, string url, params string[] positions)
    {
        string subs = "";
        // Each position becomes its own subObject, always with the rotation 0,0,0,1.
        foreach (string p in positions) subs += "<subObject><position>" + p + "</position><rotation>0,0,0,1</rotation></subObject>";
        return "<container><param><mid>" + mid + "</mid><url>" + url + "</url></param><sub>" + subs + "</sub></container>";
    }

    [Fact]
    public void J73_ASceneObjectsXmlOfTypeNewReplacesTheWorkObjects()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            // The host's own object, on the layer its work goes on.
            Send("command=LoadObject;mid=2003;objLayer=WORK;position=1,0,2;url=" + run.Server.BaseUrl + "upload/unity3d/Catalogue/bed_2003.unity3d.ec@");
            Heard(run, "LoadObject_Success_Single=");
            Assert.Single(Catalogue.Loaded("2003"));

            // type=new is what makes the XML replace the objects already on the work layer rather
            // than add to them.
            Send("command=LoadSceneXML;type=new;url=" + SceneXml(run));
            Heard(run, "LoadObjects_Success_Batch=ok");
            // The scene is free again once the batch reports ok.
            Assert.False(Database.state.busy);
            Assert.Empty(Catalogue.Loaded("2003"));
            // The sofas come back in the order of their positions in the XML.
            Assert.Equal(new[] { new Vector3(1, 0, 1), new Vector3(3, 0, 2) }, Catalogue.Loaded("2001").ConvertAll(t => t.position).ToArray());
            Assert.Equal(new Vector3(2, 0, 1.5f), Catalogue.Loaded("2002").Single().position);
            // The plan's own furniture is on the same layer and goes too.
            Assert.Empty(Catalogue.Loaded("Lamp1"));
        }
    }

    [Fact]
    public void J74_ASnapshotGoesBackAsBase64OrIsPostedToTheUrlGiven()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            // An empty url asks for the picture to come back to the host as base64.
            Send("command=GetSnapshot;url=");
            byte[] png = Convert.FromBase64String(Heard(run, "SnapshotData=").Substring("SnapshotData=".Length));
            Texture2D picture = new Texture2D(1, 1);
            Assert.True(picture.LoadImage(png));
            // The configured snapshot width (400) at the screen's aspect.
            Assert.Equal(new[] { 400, (int)(400 * ((float)Screen.height / Screen.width)) }, new[] { picture.width, picture.height });

            string url = run.Server.BaseUrl + "store/snapshots/view.png";
            Send("command=GetSnapshot;url=" + url);
            Assert.Equal("SaveImage_Success=" + url, Heard(run, "SaveImage_"));
            // The posted file matches the base64 bytes byte for byte, so both paths deliver the
            // same picture.
            Assert.Equal(png, File.ReadAllBytes(Path.Combine(run.Server.StoreDir, "snapshots/view.png")));
        }
    }

    [Fact]
    public void J75_TheLimitedAreaIsOutlinedWhileShown()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            Send("command=Show_Limit_Area;show=1");
            Outline outline = cvc.limitPoints.GetComponent<Outline>();
            Assert.True(outline.enabled);
            Assert.Equal(OutlineColor.Blue_Color, outline.color);
            // Its frame and edges no longer take the mouse, and touch no longer drags its points.
            Transform area = cvc.transform.Find("_limitArea"), edges = cvc.limitPoints.transform.Find("_EdgeCollider");
            Assert.All(area.Cast<Transform>().Concat(edges.Cast<Transform>()), t => Assert.Equal("Ignore Raycast", LayerMask.LayerToName(t.gameObject.layer)));
            Assert.All(cvc.limitPoints.GetComponentsInChildren<TouchScript.Gestures.Gesture>(), g => Assert.False(g.enabled));

            // The state is captured while the area is shown and later restored after the area has
            // been hidden.
            System.Collections.Generic.Dictionary<string, object> shown = cvc.GetState();
            Send("command=Show_Limit_Area;show=0");
            Assert.False(outline.enabled);
            Assert.Equal(0, cvc.GetState()["limitArea"]);
            // A state kept while it was shown shows it again.
            cvc.SetState(shown);
            Assert.True(outline.enabled);
        }
    }

    [Fact]
    public void J71_ABatchWithoutContentLoadsNothingAgainAndLeavesTheSceneFree()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            // Each command is sent with no content; after 60 frames the scene must be free and the
            // door loaded only once.
            foreach (string command in new[] { "command=BatchLoad", "command=SynBatchLoad" })
            {
                Send(command);
                run.Frames(60);
                Assert.False(Database.state.busy, command);
                Assert.Single(Catalogue.Loaded("Door1"));
            }
        }
    }

    [Fact]
    public void AMissingOrEmptySceneXmlAndARefusedPostAreReported()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            string missing = run.Server.BaseUrl + "store/scenes/missing.xml";
            Send("command=LoadSceneXML;url=" + missing);
            // A url with no file behind it is reported as File_URL_Error together with that url,
            // and the scene is left free.
            Assert.Equal("File_URL_Error=" + missing, Heard(run, "File_URL_Error="));
            Assert.False(Database.state.busy);

            // "<info/>" holds no container, so it is reported as XML_Error rather than loaded as
            // an empty scene.
            string empty = Stored(run, "empty.xml", "<info/>");
            Send("command=LoadSceneXML;url=" + empty);
            Assert.Equal("XML_Error=" + empty, Heard(run, "XML_Error="));
            Assert.False(Database.state.busy);

            // The server takes pictures in its snapshots folder only.
            string refused = run.Server.BaseUrl + "store/rooms/view.png";
            Send("command=GetSnapshot;url=" + refused);
            // The refused post is reported as SaveImage_Fail together with the url, with the same
            // prefix as a success.
            Assert.Equal("SaveImage_Fail=" + refused, Heard(run, "SaveImage_"));
        }
    }
}
