/*
 * Builds a row of numbered page buttons as NGUI prefab children of pageContainer, with optional
 * previous/next buttons and an optional goto box. Each button calls a method on receiver by name
 * through an EventDelegate and passes the clicked GameObject as its only parameter. The page
 * number, or the step -1/1, is carried in that object's name. The caller fills curPage and
 * totalPage before calling SetPageCodes. Each call first destroys all existing children and then
 * repositions the UITable. The "T" and "W" modes replace the prefab names with mode-prefixed ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIPageCodeMaker
{
    private GameObject pageContainer;

    private string pPrefab  = "UI_PageCode";
    private string psPrefab = "UI_PageCodeSelect";
    private string gotoPrefab = "UI_PageGoto";
    private string prePrefab = "T_UI_PagePre";
    private string nextPrefab = "T_UI_PageNext";

    /// <summary>
    /// Window size handed to GetPageRange; it also sets the threshold for the goto box.
    /// </summary>
    private int length;
    private MonoBehaviour receiver;
    private string callback;
    private string prenextCallback;

    private int startPage;
    private int endPage;

    public int  curPage;
    public int  totalPage;
    public bool useGoto;
    public string onGoto;

    /// <summary>
    /// The custom prefabs set here are overwritten by Init in the "T" and "W" modes.
    /// </summary>
    public NGUIPageCodeMaker(GameObject pageContainer, MonoBehaviour receiver, string callback, int length, string pPrefab, string psPrefab)
    {
        this.pPrefab  = pPrefab;
        this.psPrefab = psPrefab;

        // No previous/next callback, so previous and next buttons never appear with this
        // constructor.
        Init(pageContainer, receiver, callback, string.Empty, length);
    }

    public NGUIPageCodeMaker(GameObject pageContainer, MonoBehaviour receiver, string callback, int length)
    {
        Init(pageContainer, receiver, callback, string.Empty, length);
    }

    public NGUIPageCodeMaker(GameObject pageContainer, MonoBehaviour receiver, string callback, string prenextCallback, int length)
    {
        Init(pageContainer, receiver, callback, prenextCallback, length);
    }

    void Init(GameObject pageContainer, MonoBehaviour receiver, string callback, string prenextCallback, int length)
    {
        this.pageContainer = pageContainer;
        this.receiver = receiver;
        this.callback = callback;
        this.length = length;
        this.prenextCallback = prenextCallback;
        if (Database.isTouch == "T" || Database.isTouch == "W")
        {
            pPrefab = Database.isTouch + "_UI_PageCode";
            psPrefab = Database.isTouch + "_UI_PageCodeSelect";
            prePrefab = Database.isTouch + "_UI_PagePre";
            nextPrefab = Database.isTouch + "_UI_PageNext";
        }
    }

    public void SetPageCodes(int num, int cur)
    {
        ClearPageCodeObj();
        // The buttons are built from the curPage field and from num as the total page count.
        CreatePageCodes(curPage, num, length);

        if (useGoto)
        {
            CreateGoto();
        }

        pageContainer.GetComponent<UITable>().Reposition();
    }

    void CreateGoto()
    {
        // The goto box appears only when there are more than twice length pages; for example,
        // length 3 needs at least 7. onGoto must be set whenever useGoto is true.
        if (totalPage > length * 2)
        {
            GameObject g = NGUITools.AddChild(pageContainer, Resources.Load(gotoPrefab) as GameObject);
            UIButton goButton = g.transform.FindChild("Button").GetComponent<UIButton>();

            EventDelegate eventDelegate = new EventDelegate(receiver, onGoto);
            EventDelegate.Parameter param = new EventDelegate.Parameter();
            param.obj = g;
            eventDelegate.parameters = new EventDelegate.Parameter[] { param };

            goButton.onClick.Add(eventDelegate);
            
            UILabel numLabel = g.transform.FindChild("Num").GetComponent<UILabel>();
            // Shows current and total pages, e.g. "4/12".
            numLabel.text = curPage + "/" + totalPage;
        }
    }

    public void ClearPageCodeObj()
    {
        if (pageContainer == null)
        {
            return;
        }
        int num = pageContainer.transform.childCount;
        // The count is taken before the loop, and child 0 is always destroyed because
        // DestroyImmediate removes it at once and moves the next child into index 0.
        for (int i = 0; i < num; i++)
        {
            GameObject.DestroyImmediate(pageContainer.transform.GetChild(0).gameObject);
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    // 按照每页的数量 和 总页数 生成的翻页按钮
    private List<GameObject> CreatePageCodes(int curPage, int totlePage, int showPage)
    {
        // 计算起始页码 和 结束页码 的值，要求起始页在首页时，curPage处于中间
        HomeTypeCore.Utility.GetPageRange(curPage, totlePage, length, ref startPage, ref endPage);

        List<GameObject> obj = new List<GameObject>();

        // The previous button appears only when the window does not start at page 1 and a
        // previous/next callback is set.
        if (startPage > 1 && !string.IsNullOrEmpty(prenextCallback))
        {
            obj.Add(SetPreNext(-1, prePrefab));
        }

        for (int i = startPage; i <= endPage; i++)
        {
            GameObject g = null;

            string currentPrefab;

            if (curPage == i)
                currentPrefab = psPrefab;
            else
                currentPrefab = pPrefab;

            g = NGUITools.AddChild(pageContainer, Resources.Load(currentPrefab) as GameObject);

            // The receiver's callback parses this name back into the page number.
            g.name = i.ToString();
            UILabel testLabel = g.GetComponentInChildren<UILabel>();

            if (testLabel != null)
            {
                testLabel.text = g.name;
            }

            UIButton button = g.GetComponent<UIButton>();
            if (button != null)
            {
                EventDelegate eventDelegate = new EventDelegate(receiver, callback);
                EventDelegate.Parameter param = new EventDelegate.Parameter();
                param.obj = g;
                eventDelegate.parameters = new EventDelegate.Parameter[] { param };

                button.onClick.Add(eventDelegate);
            }

            obj.Add(g);
        }

        // The next button appears only when the window ends before the last page.
        if (endPage < totalPage && !string.IsNullOrEmpty(prenextCallback))
        {
            obj.Add(SetPreNext(1, nextPrefab));
        }

        return obj;
    }

    GameObject SetPreNext(int p, string prefab)
    {
        // 创建 Previous 和 Next 按钮
        GameObject g = NGUITools.AddChild(pageContainer, Resources.Load(prefab) as GameObject);
        // "-1" or "1"; the receiver adds it to curPage to get the target page.
        g.name = p.ToString();

        UIButton button = g.GetComponent<UIButton>();
        if (button != null)
        {
            EventDelegate eventDelegate = new EventDelegate(receiver, prenextCallback);
            EventDelegate.Parameter param = new EventDelegate.Parameter();
            param.obj = g;
            eventDelegate.parameters = new EventDelegate.Parameter[] { param };

            button.onClick.Add(eventDelegate);
        }

        return g;
    }
}
