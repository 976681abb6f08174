/*
 * Holds one product of the buying list. Its static helpers turn the local collection into request
 * fields and merge it with the server's answer. Local entries carry mid, type, count and area;
 * server entries bring productId, price, brand, name and image.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 购买的单品数据
/// </summary>
public class BuyData
{
    public enum ObjectType
    {
        Empty = 0,
        Furniture = 1,
        FixMaterial = 2,
    }

    public string productId;
    public string mid;
    public int number;
    public float price;
    public string brand;
    public string image;
    public string productName;
    public string caizhi;
    public float area;
    public ObjectType type;

    /// <summary>
    /// 把购买数据加入表单
    /// </summary>
    /// <param name="buy"></param>
    /// <param name="type"></param>
    /// <param name="form"></param>
    public static void AddField(Dictionary<string, BuyData> buy, string type, ref WWWForm form)
    {
        foreach (KeyValuePair<string, BuyData> pair in buy)
        {
            // With "mid", each key goes out as modelId. Any other value sends productId_number,
            // for example "A_3".
            if (type == "mid")
            {
                form.AddField("modelId", pair.Key);
            }
            else
            {
                form.AddField("productId", pair.Value.productId + "_" + pair.Value.number);
            }
        }
    }

    /// <summary>
    /// 保留服务器返回且本地存在的数据
    /// </summary>
    /// <param name="buy"></param>
    /// <param name="buyBack"></param>
    /// <returns></returns>
    public static Dictionary<string, BuyData> Filter(Dictionary<string, BuyData> buy, Dictionary<string, BuyData> buyBack)
    {
        Dictionary<string, BuyData> ret = new Dictionary<string, BuyData>();
        foreach (KeyValuePair<string, BuyData> pair in buyBack)
        {
            if (buy.ContainsKey(pair.Key))
            {
                // Server data is copied first, then type, area and number are taken from the local
                // entry. So prices follow the server while quantities stay local, and local keys
                // the server did not return are dropped.
                BuyData bd = Copy(pair.Value);
                bd.type = buy[pair.Key].type;
                bd.area = buy[pair.Key].area;
                bd.number = buy[pair.Key].number;
                ret.Add(pair.Key, bd);
            }
        }
        return ret;
    }

    public static BuyData Copy(BuyData v)
    {
        // A field-by-field copy, so changing the result leaves the source entry unchanged.
        return new BuyData
        {
            brand = v.brand,
            mid = v.mid,
            number = v.number,
            price = v.price,
            productId = v.productId,
            image = v.image,
            productName = v.productName,
            caizhi = v.caizhi,
            area = v.area,
            type = v.type
        };
    }
}
