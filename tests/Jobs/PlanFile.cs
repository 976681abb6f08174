// A plan the job tests open: two rooms side by side on one storey (room 1: 4 m by 3 m at the origin,
// room 2: 3 m by 3 m east of it), a door (door_1) in the middle of room 1's south wall and a window
// (window_1) in the middle of room 2's north wall, and a lamp (light_1) standing in room 1, all served by
// the test's server. Written as the
// program writes a plan XML and opened as the program opens one (XMLManager.ParseHomeXML), then the
// plan editor ("HomeDesign") is loaded so CameraDesignController.Start rebuilds the polygons.
using System.Globalization;
using System.IO;
using UnityEngine;

public static class PlanFile
{
    /// storeys 2 puts room 2 on the second storey; door names the door's bundle.
    public static string Xml(string server, int storeys, string door)
    {
        string contents = server + "upload/unity3d/Browser/Contents/";
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?><info scene_version=\"" + Database.scene_version + "\">"
            + "<layerHeights>" + (storeys == 2 ? "2.8,2.8" : "2.8") + "</layerHeights>"
            + "<homeType designCameraPos=\"3.5,1.5,-10\" designCameraSize=\"5\">"
            + Room(1, 0, "0,0,0;4,0,0;4,3,0;0,3,0", contents + "floor_1.unity3d.ec",
                Hole("Door", 1, 0, 1, new Vector3(0, 0, 0), new Vector3(4, 0, 0), "0.9,2.1,0.24,0", contents + door + ".unity3d.ec"))
            + Room(2, storeys - 1, "4,0,0;7,0,0;7,3,0;4,3,0", "",
                Hole("Window", 2, 2, 3, new Vector3(7, 3, 0), new Vector3(4, 3, 0), "0.9,1.5,0.24,0.9", contents + "window_1.unity3d.ec"))
            + "</homeType>"
            + "<container childCount=\"1\" setLayer=\"Furniture\" animType=\"NONE\"><param><sid>0</sid><mid>Lamp1</mid><url>" + contents + "light_1.unity3d.ec</url>"
            + "<createTime>2014-01-01 12:12:00</createTime></param><sub><subObject><position>1,0,1</position><rotation>0,0,0,1</rotation>"
            + "<scale>1,1,1</scale><adhere>HomeRoot_1@True_face</adhere><atBuildLayer>0</atBuildLayer></subObject></sub></container></info>";
    }

    static string Room(int id, int storey, string vs, string floor, string holes)
    {
        return "<polygon isLoop=\"True\" isBalcony=\"False\" isPost=\"False\" buildLayer=\"" + storey + "\" layerHeight=\"2.8\" rootId=\"" + id + "\">"
            + "<vs maturl=\"" + floor + "\" matMid=\"Floor" + id + "\">" + vs + "</vs>" + holes + "</polygon>";
    }

    static string Hole(string type, int id, int i0, int i1, Vector3 v0, Vector3 v1, string size, string url)
    {
        Vector3 c = (v0 + v1) / 2;
        float w = float.Parse(size.Split(',')[0], CultureInfo.InvariantCulture) / 2;
        Vector3 d = (v1 - v0).normalized * w;
        return "<holedata holeType=\"" + type + "\" id=\"" + id + "\" doorDirction=\"Default\" v0=\"" + V(v0) + "\" v1=\"" + V(v1) + "\">"
            + "<rate>0.5</rate><center>" + V(c) + "</center><segmentIndex>" + i0 + "," + i1 + "</segmentIndex><size>" + size + "</size>"
            + "<worldCenter>0,0,0</worldCenter><worldRotation>0,0,0,1</worldRotation>"
            + "<holeP0>" + V(c - d) + "</holeP0><holeP1>" + V(c + d) + "</holeP1>"
            + "<modelurl>" + url + "</modelurl><mid>" + type + id + "</mid><icon>Materials/DoorMaterial</icon><animType>NONE</animType><setLayer>Door</setLayer></holedata>";
    }

    static string V(Vector3 v)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", v.x, v.y, v.z);
    }

    /// Behind the licence check up to the plan editor, then the plan opened in it (xml, when given, in place
    /// of this plan).
    public static CameraDesignController Open(JobRun run, int storeys = 1, string door = "door_1", string xml = null)
    {
        // What the launcher (NGUISeparationCustomer.Awake) sets before "Update": bundle URLs are chosen by it.
        Database.platformType = PlatformType.Windows;
        // The notices are read already, so none pops up over the editor; and no popup is open, as at a
        // fresh start (the flag is a static another test may leave set).
        PlayerPrefs.SetString("readProclamationTime", "2099-01-01 00:00:00");
        Database.isScreenWindowPop = false;
        run.ToConfig();
        Xunit.Assert.True(run.Until(() => Application.loadedLevelName == Database.isTouch + "HomeDesign", 4000), "stopped in " + Application.loadedLevelName);
        string path = Path.Combine(run.Temp, "plan.xml");
        File.WriteAllText(path, xml ?? Xml(run.Server.BaseUrl, storeys, door));
        Xunit.Assert.True(Database.xmlManager.ParseHomeXML(File.ReadAllText(path)));
        PlayerLoop.LoadLevelNow(Database.isTouch + "HomeDesign");
        run.Frames(2);
        return Object.FindObjectOfType<CameraDesignController>();
    }

    /// Opens the plan and enters 3D with the editor's 3D button (J25) until the house is built (J34: "CompleteHomeCreate").
    public static CameraViewController To3D(JobRun run, int storeys = 1, string xml = null)
    {
        Open(run, storeys, "door_1", xml);
        JobRun.Press("OnEnterRoom");
        Xunit.Assert.True(run.Until(() => run.HostCalls.Contains("unityExternal(CompleteHomeCreate)"), 4000), "stopped in " + Application.loadedLevelName);
        return Object.FindObjectOfType<CameraViewController>();
    }
}
