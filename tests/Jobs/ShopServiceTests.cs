// J62/J63 need furniture placed in 3dView: until their job tests come, the two calls they make are
// checked at the server, with repeated fields as NGUIBuyManager sends them.
using System.Linq;
using Xunit;

public class ShopServiceTests
{
    static LitJson.JsonData Post(JobRun run, string form)
    {
        using (System.Net.WebClient web = new System.Net.WebClient())
        {
            web.Encoding = System.Text.Encoding.UTF8;
            return LitJson.JsonMapper.ToObject(web.UploadString(run.Server.JsonUrl, form));
        }
    }

    [Fact]
    public void ProductsOfEveryModelSentAndTheCartPageOfTheUser()
    {
        using (JobRun run = new JobRun())
        {
            LitJson.JsonData products = Post(run, "tradeId=diy3d_queryProductList&modelId=2001&modelId=9999&modelId=3001")["productList"];
            Assert.Equal(new[] { "2001/P2001/3280", "3001/P3001/128" }, new[] { 0, 1 }.Select(i => products[i]["modelId"] + "/" + products[i]["productId"] + "/" + products[i]["price"]).ToArray());
            Assert.Equal(2, products.Count);

            Post(run, "tradeId=diy3d_addToShopCart&productId=P2001_2&productId=P3001_11");
            LitJson.JsonData cart = Post(run, "tradeId=diy3d_addToShopCart&productId=P2001_1");
            Assert.Equal("0000", (string)cart["retCode"]);
            string page = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(run.Server.BaseUrl.TrimEnd('/') + cart["shopCartUrl"]);
            Assert.Contains("<td>P2001</td><td>布艺三人沙发</td><td>3</td>", page);
            Assert.Contains("<td>P3001</td><td>仿古地砖</td><td>11</td>", page);

            Assert.Equal("4003", (string)Post(run, "tradeId=diy3d_addToShopCart&productId=P9999_1")["retCode"]);
        }
    }
}
