// J25, J26, J34-J40: into the 3D view and back. Each test opens the two-room plan of PlanFile in the
// plan editor, enters 3D through CameraDesignController.OnEnterRoom and acts on the built house.
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;
using static Tests.HomeTypeCoreTests.VectorAssert;

public class View3dJobTests
{
    [Fact]
    public void J25_J34_EnteringThreeDBuildsTheHouseAndLoadsTheDoorAndWindowIntoTheirHoles()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);

            Assert.Equal("3dView", Application.loadedLevelName);
            Assert.Equal(new[] { 12f, 9f }, cvc.model3ds.ConvertAll(m => m.floorAreas[0]).ToArray());
            foreach (Model3D m in cvc.model3ds)
            {
                Assert.Equal(4, m.innerWallObjs.Count);
                Assert.Equal(4, m.outerWallObjs.Count);
                Assert.Single(m.holes);
                // The wall with the opening is a notched (door) or ringed (window) face of 8 corners.
                Assert.Single(m.innerWallObjs, w => w.GetComponent<MeshFilter>().sharedMesh.vertices.Length == 8);
            }
            Bounds door = Loaded("door_1").renderer.bounds;
            Near(new Vector3(2, 0, 0), cvc.model3ds[0].holes[0].worldCenter);
            Near(new Vector3(2, 1.05f, 0), door.center);
            Bounds window = Loaded("window_1").renderer.bounds;
            Near(new Vector3(5.5f, 0.9f, 3), cvc.model3ds[1].holes[0].worldCenter);
            Assert.Equal(0.9f, window.min.y, 4);
            Assert.Equal(new[] { "unityExternal(Complete_Initialization)", "unityExternal(CompleteHomeCreate)" }, run.HostCalls.ToArray());
        }
    }

    /// The leaf of the loaded model whose bundle is `name` (its container holds the model, the model its leaves).
    static Transform Loaded(string name)
    {
        foreach (ObjectData od in Object.FindObjectsOfType(typeof(ObjectData)))
        {
            if (od.lp.url.Contains("/" + name + ".")) return od.transform.GetChild(0).GetChild(0);
        }
        return null;
    }
}
