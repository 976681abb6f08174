/*
 * Drives three linked popup lists for province, city and district. Province names and keys come
 * from Database.provinceList, and the province popup shows a window of dataLength entries that
 * scrolling moves. Choosing a province looks up its key in pData at the position of the chosen
 * label, then uses cities cached in Database.cityList or requests them by area id; the callback
 * stores them under that id and fills the city list if the province is still chosen. Districts
 * follow from cities in the same way through Database.areaList. curProvinceKey, curCityKey and
 * curAreaKey hold the selected keys, and changing a parent clears the keys below it. With defaults
 * on, the first province window and the city come from Database default indexes, and
 * ListCompleteEvent fires when districts load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUIProvinceCityAreaController : MonoBehaviour
{
    public UIPopupList pList;
    public UIPopupList cList;
    public UIPopupList aList;

    private string[] provinceKeyList;
    private string[] provinceValueList;
    private string[] cityKeyList;
    private string[] cityValueList;
    private string[] areaKeyList;
    private string[] areaValueList;

    public string curProvinceKey;
    public string curCityKey;
    public string curAreaKey;

    private JSonManager jsonManager;

    public List<string> provinceList;
    public List<string> cityList;
    public List<string> areaList;

    private List<ListData> pData;
    private List<ListData> cData;
    private List<ListData> aData;

    private ListDataCollection provinceAllData;

    private int startIndex;
    private int totalLength;
    private int offset;

    public bool  useDefault;

    /// <summary>
    /// The only entry of a reset city or district list.
    /// </summary>
    private string defaultSelect = "不限";

    private string runLine;

    private int dataLength = 36;

    public event ListCompleteEventHandler ListCompleteEvent;
    public delegate void ListCompleteEventHandler(object sender);

    protected virtual void OnListCompleteEvent()
    {
        if (ListCompleteEvent != null)
        {
            ListCompleteEvent(this);
        }
    }

    void OnEnable()
    {
        // Keys and values are copied into parallel arrays, so index i pairs a key with its name.
        provinceKeyList = new string[Database.provinceList.Count];
        provinceValueList = new string[Database.provinceList.Count];

        Database.provinceList.Keys.CopyTo(provinceKeyList, 0);
        Database.provinceList.Values.CopyTo(provinceValueList, 0);

        provinceAllData = new ListDataCollection(provinceValueList, provinceKeyList);
        totalLength = provinceAllData.Length;

        provinceAllData.ReBuildIndex();

        useDefault = Database.useDefault;

        if (Database.useDefault)
        {
            // Places the window so it contains the default province; offset is that province's
            // position inside the window.
            Utility.GetListOffset(Database.nguiDefaultProvinceIndex, dataLength, totalLength, out startIndex, out offset);
        }

        StartCoroutine(DelayCall());
    }

    IEnumerator DelayCall()
    {
        yield return new WaitForFixedUpdate();

        CreateProvinceList(provinceAllData, false);
    }

    void Awake()
    {
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            dataLength = 36;
        }

        jsonManager = transform.root.GetComponent<JSonManager>();

        SetUIPopupList();
    }

    void SetUIPopupList()
    {
        pList.isScroll = true;

        EventDelegate evt = new EventDelegate(this, "OnPListScroll");
        pList.onScroll.Add(evt);
    }

    void CreateProvinceList(ListDataCollection collection, bool refreshContent)
    {
         // Takes dataLength entries starting at startIndex.
         pData = collection.Filter(startIndex, dataLength, collection.GetByPos(0, -1));

        provinceList = new List<string>();
        for (int i = 0; i < pData.Count; i++)
        {
            provinceList.Add(pData[i].content);
        }

        // Scrolling only replaces the visible entries; the initial build or a reset also sets the
        // selected value.
        if (refreshContent)
        {
            pList.RefreshContent(provinceList);
        }
        else
        {
            // 设置默认选中项
            if (useDefault)
            {
                // offset must fall inside the window that GetListOffset worked out.
                pList.value = pData[offset].content;
            }
            else
            {
                pList.value = pData[0].content;
            }

            pList.Close();
        }
    }

    void CreateCityList(string pkey)
    {
        try
        {
            cityKeyList = new string[Database.cityList[pkey].Count];
            cityValueList = new string[Database.cityList[pkey].Count];

            Database.cityList[pkey].Keys.CopyTo(cityKeyList, 0);
            Database.cityList[pkey].Values.CopyTo(cityValueList, 0);
            ListDataCollection collection = new ListDataCollection(cityValueList, cityKeyList);

			// At most 800 cities are taken.
			cData = collection.Filter(0, 800, collection.GetByPos(0, -1));

            cityList = new List<string>();
            for (int i = 0; i < cData.Count; i++)
            {
                cityList.Add(cData[i].content);
            }

            runLine = "205";

            // 设置默认选中项
            if (useDefault && Database.nguiDefaultCityIndex >= 0 && Database.nguiDefaultCityIndex < cityList.Count)
            {
                // The default city index is used only when it is valid for this province's list.
                cList.value = cityList[Database.nguiDefaultCityIndex];
            }
            else
            {
                cList.value = cData[0].content;
            }

            cList.Close();
        }
        catch (System.Exception ex)
        {
            // The exception is only recorded in runLine; the city selection stays as it was.
            runLine = "cData =" + cData.Count + "242" + ex.ToString();
        }
    }

    IEnumerator LoadData(string pkey, string callback)
    {
        // 防止当前请求队列过多时，引起的 #32604错误
        yield return new WaitForEndOfFrame();

        // 当省份或者城市选择更改时，根据更改值发送请求
        if (jsonManager != null)
        {
            WWWForm form = new WWWForm();
            form.AddField("tradeId", Database.tradeId_queryAreaList);
            form.AddField("areaId", pkey);

            // The queued overload hands pkey back as jsonManager.param, so each reply is stored under
            // the key it was asked for.
            StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, callback, pkey));
        }
    }

    void OnCallback_City()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            string pkey = (string)jsonManager.param;
            // Checking the cache first keeps Add from throwing when a response for an already
            // cached key arrives.
            if (!Database.cityList.ContainsKey(pkey))
            {
                // 解析数据，城市列表
                Database.cityList.Add(pkey, JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]));
            }

            // The list is filled only if that province is still the chosen one.
            if (pkey == curProvinceKey)
            {
                CreateCityList(curProvinceKey);
            }
        }
        else
	    {

	    }
    }

    void SetAreaList(string ckey)
    {
        areaKeyList = new string[Database.areaList[ckey].Count];
        areaValueList = new string[Database.areaList[ckey].Count];

        Database.areaList[ckey].Keys.CopyTo(areaKeyList, 0);
        Database.areaList[ckey].Values.CopyTo(areaValueList, 0);
        ListDataCollection collection = new ListDataCollection(areaValueList, areaKeyList);

		aData = collection.Filter(0, 800, collection.GetByPos(0, -1));

        areaList = new List<string>();
        for (int i = 0; i < aData.Count; i++)
        {
            areaList.Add(aData[i].content);
        }

        // 地域数据列表加载完后，进行刷新
        if (ListCompleteEvent != null && useDefault)
        {
            OnListCompleteEvent();
        }
        else
	    {
		    
	    }

        aList.value = aData[0].content;

        aList.Close();
    }

    void OnCallback_Area()
    {
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            string ckey = (string)jsonManager.param;
            if (!Database.areaList.ContainsKey(ckey))
            {
                Database.areaList.Add(ckey, JSonManager.ParsePlaceName(jsonManager.jsonData["areaList"]));
            }

            if (ckey == curCityKey)
            {
                SetAreaList(curCityKey);
            }
        }
    }

    void ResetCityArea()
    {
        ResetCity();
        ResetArea();
    }

    void ResetCity()
    {
        cityList = new List<string>() { defaultSelect };

        // 重设默认城市选中值
        if (Database.nguiDefaultCityIndex != -1 && Database.nguiDefaultCityIndex < cityList.Count)
        {
            cList.value = cityList[Database.nguiDefaultCityIndex];
        }
        else
        {
            cList.value = cityList[0];
        }

        cList.Close();
    }

    void ResetArea()
    {
        areaList = new List<string>() { defaultSelect };

        aList.value = areaList[0];
        aList.Close();
    }

    public void OnSelectProvince()
    {
        // pData and provinceList are built together, so a label's index in one gives its key in
        // the other.
        int index = provinceList.IndexOf(pList.value);
        string value = pData == null ? "-1" : pData[index].pkey;

        // 已经有数据，直接获取数据列表
        if (value != "-1" && value == curProvinceKey)
        {
            return;
        }

        if (value != "-1")
        {
            curProvinceKey = value;
            // A new province makes the earlier city and district keys invalid.
            curCityKey = string.Empty;
            curAreaKey = string.Empty;

            if (Database.cityList.ContainsKey(curProvinceKey))
            {
                CreateCityList(curProvinceKey);
            }
            else
            {
                StartCoroutine(LoadData(curProvinceKey, "OnCallback_City"));
            }
        }
        else
        {
            curProvinceKey = string.Empty;
            ResetCityArea();
        }

        CloseAllLists();
    }

    public void OnSelectCity()
    {
        int index = cityList.IndexOf(cList.value);
        string value = cData == null ? "-1" : cData[index].pkey;

        // 已经有数据，直接获取数据列表
        if (value != "-1" && value == curCityKey)
        {
            return;
        }

        if (value != "-1")
        {
            curCityKey = value;
            // A new city makes the earlier district key invalid.
            curAreaKey = string.Empty;

            if (Database.areaList.ContainsKey(curCityKey))
            {
                SetAreaList(curCityKey);
            }
            else
            {
                StartCoroutine(LoadData(curCityKey, "OnCallback_Area"));
            }
        }
        else
        {
            curCityKey = string.Empty;
            ResetArea();
        }

        CloseAllLists();
    }


    public void OnSelectArea()
    {
        int index = areaList.IndexOf(aList.value);
        string value = aData == null ? "-1" : aData[index].pkey;

        if (value != "-1")
        {
            curAreaKey = value;
        }
        else
        {
            curAreaKey = string.Empty;
        }

        CloseAllLists();
    }

    public void OnPListScroll()
    {
        // Moves the window by one entry in the scroll direction; Mathf.Sign returns 1 for zero.
        // Example: with 40 provinces and a window of 36, startIndex stays within 0..4.
        int add = (int)Mathf.Sign(pList.ScrollDelta);
        startIndex = Mathf.Clamp(startIndex + add, 0, Mathf.Max(0, totalLength - dataLength));

	    CreateProvinceList(provinceAllData, true);
    }

    public void OnReSetAllList()
    {
        // Returns to the top of the province list, or to the default window, and sets the
        // selection again.
        startIndex = 0;
        if (useDefault)
        {
            Utility.GetListOffset(Database.nguiDefaultProvinceIndex, dataLength, totalLength, out startIndex, out offset);
        }

        CreateProvinceList(provinceAllData, false);
    }

    void OnDisable()
    {
        curProvinceKey = string.Empty;
        curCityKey = string.Empty;
        curAreaKey = string.Empty;
        provinceAllData = null;

        provinceKeyList = null;
        provinceValueList = null;
        cityKeyList = null;
        cityValueList = null;
        areaKeyList = null;
        areaValueList = null;

        provinceList = null;
        cityList = null;
        areaList = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void CloseAllLists()
    {
        // Popups are closed only in the "T" and "W" modes.
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            pList.Close();
            cList.Close();
            aList.Close();
        }
    }
}
