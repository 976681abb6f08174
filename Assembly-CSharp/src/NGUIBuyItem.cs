/*
 * One row of the buying list. At start it fills brand, name, price, product id and image from its
 * BuyData, then shows a count input for furniture or an area input for fixed materials. Every
 * change of selection, count or area asks NGUIBuyManager to recompute the totals, and the manager
 * reads the row back through the getters. bd and manager must be set before Start runs, and the
 * getters work only after it has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// 展示的单元类信息
/// </summary>
public class NGUIBuyItem : MonoBehaviour 
{
    public BuyData bd;
    public NGUIBuyManager manager;

    /// <summary>
    /// 选择
    /// </summary>
    private UIToggle selectToggle;
    /// <summary>
    /// 个数
    /// </summary>
    private UIInput number;
    /// <summary>
    /// 面积
    /// </summary>
    private UIInput area;
    private UILabel productId;

    private void Start()
    {
        // A row without data returns here, so its controls are never assigned.
        if (bd == null)
        {
            return;
        }
        // Children are found by name, so the prefab needs Brand, ProductName, Price, ProductId,
        // Number, Area, LabelNumber, LabelArea, Select, Del and Texture.
        UILabel brand = transform.FindChild("Brand").GetComponent<UILabel>();
        brand.text = bd.brand;

        UILabel productName = transform.FindChild("ProductName").GetComponent<UILabel>();
        productName.text = bd.productName;
        UILabel price = transform.FindChild("Price").GetComponent<UILabel>();
        price.text = bd.price.ToString("f2");

        productId = transform.FindChild("ProductId").GetComponent<UILabel>();
        productId.text = bd.productId;

        number = transform.FindChild("Number").GetComponent<UIInput>();
        area = transform.FindChild("Area").GetComponent<UIInput>();
        Transform labelNumber = transform.FindChild("LabelNumber");
        Transform labelArea = transform.FindChild("LabelArea");
        if (bd.type == BuyData.ObjectType.Furniture)
        {
            NGUITools.SetActive(area.gameObject, false);
            NGUITools.SetActive(labelArea.gameObject, false);
            NGUITools.SetActive(number.gameObject, true);
            NGUITools.SetActive(labelNumber.gameObject, true);
            // The value is set before the listener is added, so filling the field does not trigger
            // a recount.
            number.value = bd.number.ToString();
            EventDelegate nd = new EventDelegate(OnNumberChange);
            number.onChange.Add(nd);
        }
        else if (bd.type == BuyData.ObjectType.FixMaterial)
        {
            NGUITools.SetActive(area.gameObject, true);
            NGUITools.SetActive(labelArea.gameObject, true);
            NGUITools.SetActive(number.gameObject, false);
            NGUITools.SetActive(labelNumber.gameObject, false);
            area.value = bd.area.ToString("f2");
            EventDelegate ad = new EventDelegate(OnAreaChange);
            area.onChange.Add(ad);
        }
        selectToggle = transform.FindChild("Select").GetComponent<UIToggle>();
        // Rows start selected, so every item counts toward the totals until it is unchecked.
        selectToggle.value = true;
        EventDelegate esd = new EventDelegate(OnSelectChange);
        selectToggle.onChange.Add(esd);

        UIButton del = transform.FindChild("Del").GetComponent<UIButton>();
        EventDelegate dd = new EventDelegate(OnDelete);
        del.onClick.Add(dd);
        
        StartCoroutine(LoadImage(bd.image));
    }

    private IEnumerator LoadImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed download leaves the prefab's texture in place.
        if (www.error == null && www.texture != null)
        {
            UITexture texture = transform.FindChild("Texture").GetComponent<UITexture>();
            texture.mainTexture = www.texture;
        }
        www = null;
    }

    /// <summary>
    /// 获取该单品是否被选择、
    /// </summary>
    /// <returns></returns>
    public bool GetSelect()
    {
        return selectToggle.value;
    }

    public int GetNumber()
    {
        // Other types return 0, which lets the manager add up counts from every row without
        // checking types. Text that is not a whole number counts as 0.
        if (bd.type == BuyData.ObjectType.Furniture)
        {
            int n;
            return int.TryParse(number.value, out n) ? n : 0;
        }
        return 0;
    }

    public float GetArea()
    {
        // Works like GetNumber for areas: 0 unless the row is a fixed material, and non-numeric
        // text counts as 0.
        if (bd.type == BuyData.ObjectType.FixMaterial)
        {
            float a;
            return float.TryParse(area.value, out a) ? a : 0f;
        }
        return 0f;
    }
    
    public string GetProductId()
    {
        // Reads the label that Start filled from bd.productId.
        return productId.text;
    }

    public float GetPrice()
    {
        return bd.price;
    }

    /// <summary>
    /// 是否被选择进行结算 NGUI-UIToggle OnChange中实现
    /// </summary>
    public void OnSelectChange()
    {
        // Each handler starts the manager's coroutine on this row, so the recount stops if the row
        // is destroyed first.
        StartCoroutine(manager.Statistics());
    }
    /// <summary>
    /// 计算数量的改变
    /// </summary>
    public void OnNumberChange()
    {
        StartCoroutine(manager.Statistics());
    }
    /// <summary>
    /// 计算数量的改变
    /// </summary>
    public void OnAreaChange()
    {
        StartCoroutine(manager.Statistics());
    }
    /// <summary>
    /// 删除 NGUI-UIButton OnClick 中实现
    /// </summary>
    public void OnDelete()
    {
        manager.DeleteItem(gameObject);
    }

    private void OnDestroy()
    {
    }
}
