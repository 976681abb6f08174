// The 3D catalogue's calls at the server until every path has a job test: models by tab or leaf class,
// paged; the sky skins; a model's parts and the materials of one part; a group's text with its models' URLs.
using System.Linq;
using Xunit;

public class CatalogueServiceTests
{
    static string[] Ids(LitJson.JsonData list, string key)
    {
        return Enumerable.Range(0, list.Count).Select(i => (string)list[i][key]).ToArray();
    }

    [Fact]
    public void ModelsByClassPagedSkinsPartsMaterialsAndAGroup()
    {
        using (JobRun run = new JobRun())
        {
            LitJson.JsonData tab = ShopServiceTests.Post(run, "tradeId=diy3d_queryModelList&classId=1001&currPage=2");
            Assert.Equal(new[] { "2", "2" }, new[] { (string)tab["totalPage"], (string)tab["currPage"] });
            Assert.Equal(new[] { "5001" }, Ids(tab["modelList"], "modelId"));
            Assert.Equal(new[] { "4003", "4004" }, Ids(ShopServiceTests.Post(run, "tradeId=diy3d_queryModelList&classId=1991&currPage=-1")["modelList"], "modelId"));
            Assert.Equal(run.Server.BaseUrl + "upload/unity3d/Catalogue/sky_6002.unity3d.ec", (string)ShopServiceTests.Post(run, "tradeId=diy3d_queryClientSkinList&currPage=1")["clientSkinList"][1]["skinUrl"]);
            Assert.Equal(new[] { "坐垫", "靠背" }, Ids(ShopServiceTests.Post(run, "tradeId=diy3d_queryPartList&modelId=2001")["partList"], "partName"));
            Assert.Equal(new[] { "红色布艺", "灰色布艺" }, Ids(ShopServiceTests.Post(run, "tradeId=diy3d_queryMaterialList&modelId=2001&partId=1")["materialList"], "materialDesc"));
            string group = new System.Net.WebClient().DownloadString(run.Server.BaseUrl + "upload/unity3d/Catalogue/group_5001.txt");
            Assert.Contains("url=" + run.Server.BaseUrl + "upload/unity3d/Catalogue/sofa_2001.unity3d.ec;", group);
        }
    }
}
