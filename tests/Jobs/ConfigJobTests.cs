// J10-J12: behind the licence check. Each test runs "Update" up to the Register screen and loads
// "Config" itself, as a passed check would (JobRun.ToConfig).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ConfigJobTests
{
    [Fact]
    public void J10_ConfigValuesLandInDatabase()
    {
        using (JobRun run = new JobRun())
        {
            // The Database fields are cleared before Config loads, so each assertion below can
            // only pass if loading Config wrote the value again, not if an earlier run left it
            // behind.
            Database.jsonURL = null;
            Database.tradeId_queryAllClass = Database.tradeId_addRoom = Database.tradeId_userLogout = null;
            Database.defaultDoors = Database.defaultWindows = null;
            Database.shaderList = null;
            run.ToConfig();

            // The wait is only on jsonURL, yet the assertions that follow read the trade ids,
            // doors, windows and shaders at once, so all of them must already be set by the time
            // jsonURL is.
            Assert.True(run.Until(() => Database.jsonURL != null));
            Assert.Equal(run.Server.JsonUrl, Database.jsonURL);
            Assert.Equal("diy3d_queryAllClass", Database.tradeId_queryAllClass);
            Assert.Equal("diy3d_addRoom", Database.tradeId_addRoom);
            Assert.Equal("diy3d_userLogout", Database.tradeId_userLogout);
            // The expected door url is built from run.Server.BaseUrl plus a fixed path, so it
            // holds for whatever address the test server has.
            Assert.Equal(run.Server.BaseUrl + "upload/unity3d/Browser/Contents/door_1.unity3d.ec", Database.defaultDoors[0].url);
            // ConvertAll shows defaultWindows is a List, and Equal compares in order: the first
            // window must be 0.9 wide and the second 1.5.
            Assert.Equal(new[] { 0.9f, 1.5f }, Database.defaultWindows.ConvertAll(w => w.width).ToArray());
            Assert.Equal("Bumped Diffuse", Database.shaderList["Bumped"]);
        }
    }

    [Fact]
    public void J11_ReferenceDataIsPreloaded()
    {
        using (JobRun run = new JobRun())
        {
            Database.provinceList = null;
            Database.classListData = null;
            Database.cityWeather = null;
            // isPopProclamation starts false so that the assertion that it is true shows the load
            // turned it on.
            Database.isPopProclamation = false;
            run.ToConfig();

            // Reaching the UI_Comm scene is the point at which every piece of reference data below
            // is expected to be in place.
            Assert.True(run.Until(() => Application.loadedLevelName == "UI_Comm"));
            // Equal checks order as well as content: "-1" comes first, then the four province
            // codes.
            Assert.Equal(new[] { "-1", "110000", "310000", "330000", "440000" }, Database.provinceKeyList.ToArray());
            Assert.Equal("北京市", Database.provinceList["110000"]);
            Assert.Contains(Database.class_1, c => c.name == "家具");
            Assert.Contains(Database.class_3, c => c.name == "沙发" && c.parentId == "1002");
            Assert.True(Database.isPopProclamation);
            Assert.Equal("110100", Database.cityWeather.city);
            Assert.Equal("110000", Database.nguiDefaultProvinceId);
            Assert.Equal(new[] { "102" }, Database.userInfo.curRenderIDs.ToArray());
        }
    }

    [Fact]
    public void J11_AUserCityOutsideItsProvincesListStillReachesTheHub()
    {
        using (JobRun run = new JobRun())
        {
            // The handler wraps the normal reference reply and changes only its city, to 110999,
            // which the test name says lies outside its province's list.
            run.Server.Register("diy3d_queryCityWeather", delegate (Server.Call c)
            {
                LitJson.JsonData r = Server.Reference.QueryCityWeather(c);
                r["city"] = "110999";
                return r;
            });
            Database.provinceList = null;
            Database.cityWeather = null;
            // The index is reset to -1 so that no index left by an earlier run can hide a failed
            // lookup of the new city.
            Database.nguiDefaultCityIndex = -1;
            run.ToConfig();

            Assert.True(run.Until(() => Application.loadedLevelName == "UI_Comm"), "stopped in " + Application.loadedLevelName);
        }
    }

    [Fact]
    public void J11_AFailingCallShowsTheTimeoutPanel()
    {
        using (JobRun run = new JobRun())
        {
            // Only the class-tree call fails; every other call keeps its normal reply.
            run.Server.Register("diy3d_queryAllClass", c => Server.Reply.Fail(Server.Reply.Error, "class tree unavailable"));
            Database.classListData = null;
            run.ToConfig();

            Assert.True(run.Until(() => JobRun.Shows("Timeout")));
            // The extra 30 frames give the run time to move on if it wrongly would; the scene
            // still being Config, with classListData still null, shows that the failure stops the
            // load and stores nothing.
            run.Frames(30);
            Assert.Equal("Config", Application.loadedLevelName);
            Assert.Null(Database.classListData);
        }
    }

    [Fact]
    public void J12_UICommLoadsHomeDesignAndReportsReadiness()
    {
        using (JobRun run = new JobRun())
        {
            run.ToConfig();

            // This waits, with a limit of 4000, for both the HomeDesign scene and at least one
            // host call, since the readiness report can follow the scene change.
            Assert.True(run.Until(() => Application.loadedLevelName == "HomeDesign" && run.HostCalls.Count > 0, 4000), "stopped in " + Application.loadedLevelName);
            // Exactly one call reaches the host, in the form unityExternal(name).
            Assert.Equal(new[] { "unityExternal(Complete_Initialization)" }, run.HostCalls.ToArray());
            Assert.NotNull(Object.FindObjectOfType<NGUICommUIController>());
        }
    }
}
