/*
 * Builds the buying list when enabled. It gathers placed furniture and fixed-material areas from
 * the scene, asks the server for product data, keeps the entries the server knows in
 * Database.realBuy, and shows one NGUIBuyItem row for each. Rows report their changes back, and
 * Statistics recomputes the totals from the selected rows. OnAddToShopCart posts the selected rows
 * as id_quantity pairs and, on success, opens the returned cart address after two seconds.
 * Disabling clears the rows and realBuy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// 购买模块的管理类
/// </summary>
public class NGUIBuyManager : MonoBehaviour 
{
    /// <summary>
    /// 展示的界面
    /// </summary>
    public GameObject listContainer;

    /// <summary>
    /// 表格的滚动条
    /// </summary>
    public UIScrollBar bar;
    /// <summary>
    /// 表格的scrollview
    /// </summary>
    public UIScrollView scrollView;

    /// <summary>
    /// 总个数
    /// </summary>
    public UILabel totalNumber;
    /// <summary>
    /// 总价格
    /// </summary>
    public UILabel totalPrice;
    /// <summary>
    /// Sum of the rounded-up areas of the selected fixed materials.
    /// </summary>
    public UILabel totalArea;
    

    private JSonManager jsonManager;
    private NGUICommUIController commController;

    /// <summary>
    /// 拖拽下来的图片
    /// </summary>
    private Dictionary<string, BuyData> buy;
    /// <summary>
    /// 单个构件的框
    /// </summary>
    private string bPrefab = "UI_BuyList";

    /// <summary>
    /// Set whenever the list is shown empty; OnDisable resets it.
    /// </summary>
    public bool noRresult;
    
    /// <summary>
    /// 加入购物车后如果成功
    /// </summary>
    public bool success;
    /// <summary>
    /// 加入购物车失败
    /// </summary>
    public bool fail;
    
    private void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        commController = FindObjectOfType<NGUICommUIController>();
        // The "T" and "W" modes load prefabs with that prefix, for example "T_UI_BuyList".
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            bPrefab = Database.isTouch + "_" + bPrefab;
        }
    }

    private void OnEnable()
    {
        noRresult = false;
        success = false;
        fail = false;
        Refresh();
    }

    private void OnDisable()
    {
        ClearContainer();
        Database.realBuy = null;
        NoRresult();
        noRresult = false;
        GC.Collect();
    }

    private void Refresh()
    {
        // Furniture comes from the objects named in the md5 list; fixed materials come from the
        // polygons, with one area per key.
        Dictionary<string, float> fixMaterial = Utility.GetFixMaterialList(Database.pd.polygons);
        List<string> md5List = Utility.GetMd5List();
        if (md5List.Count == 0 && fixMaterial.Count == 0)
        {
            NoRresult();
            return;
        }
        Database.commLoading.OnChange(1, " ");
        buy = new Dictionary<string, BuyData>();
        foreach (string md5 in md5List)
        {
            GameObject obj = GameObject.Find(md5);
            if (obj != null && obj.GetComponent<ObjectData>() != null)
            {
                BuyData bd = new BuyData();
                bd.mid = obj.GetComponent<ObjectData>().lp.mid;
                // Each child of the named object counts as one placed piece, so three children
                // give a count of 3.
                bd.number = obj.transform.childCount;
                bd.type = BuyData.ObjectType.Furniture;
                if (!string.IsNullOrEmpty(bd.mid))
                {
                    // Dictionary.Add throws on a repeated key, so each mid and each fixed-material
                    // key must differ from all the others.
                    buy.Add(bd.mid, bd);
                }
            }
        }

        foreach (KeyValuePair<string, float> pair in fixMaterial)
        {
            BuyData bd = new BuyData();
            bd.mid = pair.Key;
            bd.number = 0;
            bd.area = pair.Value;
            bd.type = BuyData.ObjectType.FixMaterial;
            buy.Add(bd.mid, bd);
        }

        WWWForm form = new WWWForm();
        if (buy.Count > 0)
        {
            form.AddField("tradeId", Database.tradeId_diy3d_queryProductList);
            // Sends one modelId field per collected key.
            BuyData.AddField(buy, "mid", ref form);
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_ProductList"));
        }
        else
        {
            // When no found object had a mid, nothing is sent and the loading indicator is closed
            // again.
            Database.commLoading.OnChange(1, string.Empty);
            NoRresult();
        }
    }

    private void NoRresult()
    {
        noRresult = true;
        totalNumber.text = "0";
        totalPrice.text = "0.00";
        totalArea.text = "0.00";
        bar.value = 0;
        bar.ForceUpdate();
        scrollView.UpdatePosition();
        scrollView.UpdateScrollbars(true);
    }
    
    private void OnCallback_ProductList()
    {
        // On a missing or unsuccessful reply the rows stay as they were, and only the loading
        // indicator closes.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Dictionary<string, BuyData> buyBack = JSonManager.ParseBuyData(jsonManager.jsonData);
            if (buyBack.Count > 0)
            {
                // Keeps only the keys that were both sent and returned. Prices come from the
                // server; type, count and area stay local.
                Database.realBuy = BuyData.Filter(buy, buyBack);
            }
            if (Database.realBuy != null && Database.realBuy.Count > 0)
            {
                SetImage();
            }
            else
            {
                NoRresult();
            }
        }
        Database.commLoading.OnChange(1, string.Empty);
        buy = null;
    }

    public void SetImage()
    {
        
        ClearContainer();
        foreach (KeyValuePair<string, BuyData> pair in Database.realBuy)
        {
            // bd and manager are set right after AddComponent, before the row's Start runs.
            GameObject nDragIcon = NGUITools.AddChild(listContainer, Resources.Load(bPrefab) as GameObject);
            NGUIBuyItem item = nDragIcon.AddComponent<NGUIBuyItem>();
            item.bd = pair.Value;
            item.manager = this;
        }
        listContainer.GetComponent<UIGrid>().Reposition();
        bar.value = 0;
        bar.ForceUpdate();
        scrollView.UpdatePosition();
        scrollView.UpdateScrollbars(true);
        StartCoroutine(Statistics());
    }
    
    private void ClearContainer()
    {
        // The count is taken first and child 0 is destroyed each time, because DestroyImmediate
        // removes it at once and shifts the rest down.
        int count = listContainer.transform.childCount;

        for (int i = 0; i < count; i++)
        {
            DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
        }
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// 统计数据更新
    /// </summary>
    /// <returns></returns>
    public IEnumerator Statistics()
    {
        // Three frame waits give new rows time to run Start, which assigns the controls the
        // getters read.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        int count = listContainer.transform.childCount;
        int totalN = 0;
        float totalP = 0;
        float totalA = 0;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = listContainer.transform.GetChild(i).gameObject;
            NGUIBuyItem item = obj.GetComponent<NGUIBuyItem>();
            if (item.GetSelect())
            {
                // Example: a furniture row at 50.00 with count 3 adds 3 pieces and 150.00. A
                // material row at 20.00 with area 10.3 adds 11 to the area and 220.00 to the
                // price, giving 370.00 in total.
                if (item.GetNumber() > 0 || item.GetArea() > 0f)
                {
                    totalN += item.GetNumber();
                    totalP += item.GetPrice() * item.GetNumber();
                    totalA += Mathf.Ceil(item.GetArea());
                    totalP += item.GetPrice() * Mathf.Ceil(item.GetArea());
                }
            }
        }
        totalNumber.text = totalN.ToString();
        totalPrice.text = totalP.ToString("f2");
        totalArea.text = totalA.ToString("f2");
    }

    /// <summary>
    /// 创建表单
    /// </summary>
    /// <param name="type"></param>
    /// <param name="form"></param>
    /// <returns></returns>
    private bool CreateForm(string type, ref WWWForm form)
    {
        int count = listContainer.transform.childCount;
        bool ret = false;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = listContainer.transform.GetChild(i).gameObject;
            NGUIBuyItem item = obj.GetComponent<NGUIBuyItem>();
            if (item.GetSelect())
            {
                // A positive count takes priority. Rows with neither a positive count nor a
                // positive area are left out.
                if (item.GetNumber() > 0)
                {
                    form.AddField(type, item.GetProductId() + "_" + item.GetNumber());
                    ret = true;
                }
                else if (item.GetArea() > 0f)
                {
                    // Areas are rounded up as in the totals, so id A with 10.3 gives "A_11".
                    form.AddField(type, item.GetProductId() + "_" + Mathf.Ceil(item.GetArea()));
                    ret = true;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// 加入购物车
    /// </summary>
    public void OnAddToShopCart()
    {
        // Reads the shown total, so nothing is sent while the selected rows add up to no price.
        if (float.Parse(totalPrice.text) == 0f)
        {
            return;
        }
        Database.commLoading.OnChange(1, " ");
        success = false;
        fail = false;
        if (Database.realBuy != null && Database.realBuy.Count > 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_diy3d_addToShopCart);
            if (CreateForm("productId", ref form))
            {
                StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "OnCallback_AddToShopCart"));
            }
        }
    }

    private void OnCallback_AddToShopCart()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            // The last character of Database.server is dropped before shopCartUrl is appended, so
            // "srv/" and "/cart" give "srv/cart".
            string gotoURL = Database.server.Substring(0, Database.server.Length - 1) + jsonManager.jsonData["shopCartUrl"].ToString();
            success = true;
            StartCoroutine(Goto(gotoURL));
        }
        else
        {
            fail = true;
        }
        Database.commLoading.OnChange(1, string.Empty);
    }

    /// <summary>
    /// 跳转到购物车的网页去
    /// </summary>
    /// <param name="gotoURL"></param>
    /// <returns></returns>
    private IEnumerator Goto(string gotoURL)
    {
        yield return new WaitForSeconds(2f);
        success = false;
        fail = false;
        Application.OpenURL(gotoURL);
    }

    /// <summary>
    /// 删除单个item NGUIBuyItem OnDelete中实现
    /// </summary>
    /// <param name="obj"></param>
    public void DeleteItem(GameObject obj)
    {
        int count = listContainer.transform.childCount;

        for (int i = 0; i < count; i++)
        {
            // Only a row that is a direct child of the list is destroyed; the totals are
            // recomputed either way.
            if (listContainer.transform.GetChild(i).gameObject.Equals(obj))
            {
                DestroyImmediate(obj);
                break;
            }
        }
        listContainer.GetComponent<UIGrid>().Reposition();
        bar.value = 0;
        bar.ForceUpdate();
        scrollView.UpdatePosition();
        scrollView.UpdateScrollbars(true);
        StartCoroutine(Statistics());
    }
}
