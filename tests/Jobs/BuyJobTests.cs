// J62, J63, J80: the buy list and the furniture group of a design in 3dView. Each test opens the
// two-room plan of PlanFile, enters 3D, places furniture (and a floor tile) through the catalogue, and
// clicks the hub's toolbar and the buy window's buttons as a user would.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BuyJobTests
{
    // Two sofas in room 1 and a wardrobe in room 2.
    static void Furnish(JobRun run)
    {
        Catalogue.Place(run, 1, "客厅家具", "沙发", "布艺三人沙发", new Vector3(3f, 0f, 1.5f), () => Catalogue.Loaded("2001").Count == 1);
        Catalogue.Drop(Catalogue.Tiles(run)[0], new Vector3(2f, 0f, 2.4f));
        Assert.True(run.Until(() => Catalogue.Loaded("2001").Count == 2, 200));
        Catalogue.Place(run, 1, "卧室家具", "衣柜", "三门衣柜", new Vector3(5.5f, 0f, 1.5f), () => Catalogue.Loaded("2004").Count == 1 && !Database.state.busy);
    }

    // The toolbar's buy button, until the rows show with their totals.
    static NGUIBuyManager Buy(JobRun run, int rows)
    {
        UICamera.Notify(GameObject.Find("UI_Comm_Root/Topmenu/Buy"), "OnClick", null);
        NGUIBuyManager buy = Object.FindObjectOfType<NGUIBuyManager>();
        Assert.True(run.Until(() => buy.listContainer.transform.childCount == rows && buy.totalNumber.text != "0", 2000), "no rows");
        return buy;
    }

    static string[] Rows(NGUIBuyManager buy)
    {
        List<string> rows = new List<string>();
        foreach (Transform t in buy.listContainer.transform)
        {
            NGUIBuyItem item = t.GetComponent<NGUIBuyItem>();
            rows.Add(item.GetProductId() + "/" + t.Find("ProductName").GetComponent<UILabel>().text + "/" + t.Find("Price").GetComponent<UILabel>().text
                + "/" + (t.Find("Number").gameObject.activeSelf ? item.GetNumber().ToString() : "") + "/" + (t.Find("Area").gameObject.activeSelf ? t.Find("Area").GetComponent<UIInput>().value : ""));
        }
        return rows.ToArray();
    }

    static string[] Totals(NGUIBuyManager buy)
    {
        return new[] { buy.totalNumber.text, buy.totalPrice.text, buy.totalArea.text };
    }

    [Fact]
    public void J62_TheListHasThePlacedFurnitureAndFloorTileWithTotalsThatFollowTheTicksAndDeletes()
    {
        using (JobRun run = new JobRun())
        {
            CameraViewController cvc = PlanFile.To3D(run);
            GameObject floor = cvc.model3ds[0].root.transform.Find("Face_Full").gameObject;
            Catalogue.Place(run, 2, "地面", "地砖", "仿古地砖", new Vector3(3f, 0f, 1.5f), () => floor.renderer.material.name.StartsWith("tile_3001") && !Database.state.busy);
            Furnish(run);

            // the plan's lamp (Lamp1) is sold as no product, so it has no row
            NGUIBuyManager buy = Buy(run, 3);
            Assert.Equal(new[] { "P2001/布艺三人沙发/3280.00/2/", "P2004/三门衣柜/2600.00/1/", "P3001/仿古地砖/128.00//12.00" }, Rows(buy));
            // 2 x 3280 + 2600 + 12 m² x 128
            Assert.Equal(new[] { "3", "10696.00", "12.00" }, Totals(buy));

            // the wardrobe unticked, then the tile's row deleted
            Transform rows = buy.listContainer.transform;
            UICamera.Notify(rows.GetChild(1).Find("Select").gameObject, "OnClick", null);
            Assert.True(run.Until(() => buy.totalPrice.text == "8096.00", 10));
            UICamera.Notify(rows.GetChild(2).Find("Del").gameObject, "OnClick", null);
            Assert.True(run.Until(() => buy.totalArea.text == "0.00", 10));
            Assert.Equal(new[] { "2", "6560.00", "0.00" }, Totals(buy));
            Assert.Equal(2, rows.childCount);
        }
    }

    [Fact]
    public void J63_TheTickedRowsGoToTheUsersWebCartWhosePageOpens()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            Furnish(run);
            NGUIBuyManager buy = Buy(run, 2);
            // the wardrobe unticked
            UICamera.Notify(buy.listContainer.transform.GetChild(1).Find("Select").gameObject, "OnClick", null);
            Assert.True(run.Until(() => buy.totalPrice.text == "6560.00", 10));

            UICamera.Notify(GameObject.Find("UI_Comm_Root/Buy/AddToShopCart"), "OnClick", null);
            Assert.True(run.Until(() => run.Urls.Count == 1, 2000));
            Assert.Equal(run.Server.BaseUrl + "store/cart/designer.html", run.Urls[0]);
            string page = File.ReadAllText(Path.Combine(run.Server.StoreDir, "cart", "designer.html"));
            Assert.Contains("<tr><td>P2001</td><td>布艺三人沙发</td><td>2</td></tr>", page);
            Assert.DoesNotContain("P2004", page);
        }
    }

    [Fact]
    public void J80_TheGroupButtonKeepsTheFurnitureLayersModelsAsABatchLoadAroundTheirCentre()
    {
        using (JobRun run = new JobRun())
        {
            PlanFile.To3D(run);
            Furnish(run);

            UICamera.Notify(GameObject.Find("UI_Comm_Root/Topmenu/Group"), "OnClick", null);
            // One content per piece on the Furniture layer XMLManager.GetAllModels reads: the plan's lamp and the
            // catalogue drops (their default objLayer "up" is that layer), not the plan's door and window.
            string group = Database.pd.modelAndMatsLoadParam;
            Assert.Equal(new[] { "Lamp1", "2001", "2001", "2004" }, Regex.Matches(group, @"content=\(mid=(\w+);").Cast<Match>().Select(m => m.Groups[1].Value).ToArray());
            List<Transform> pieces = new[] { "Lamp1", "2001", "2004" }.SelectMany(Catalogue.Loaded).ToList();
            Vector3 centre = pieces.Aggregate(Vector3.zero, (c, t) => c + t.position) / pieces.Count;
            Tests.HomeTypeCoreTests.VectorAssert.Near(centre, Utility.ParseVector<Vector3>(group.Substring(group.LastIndexOf(";center=") + 8)));
        }
    }
}
