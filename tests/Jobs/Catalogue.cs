// The 3D view's catalogue as a user works it, for the job tests: a tab clicked, a class picked in the two
// popups, a page button clicked, and a product tile dragged from the list and dropped over a point of the
// house (the mouse over the point's place on the view camera's screen; the drop lands on that point's
// object, or on nothing for the sky).
using System.Collections.Generic;
using UnityEngine;

public static class Catalogue
{
    public static GameObject Panel { get { return GameObject.Find("UI_View_Root/LeftPanel"); } }

    public static CommScript Host { get { return GameObject.Find("CommScript").GetComponent<CommScript>(); } }

    public static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnClick", null);
    }

    /// The tab (1 furniture, 2 building materials, 3 doors and windows, 4 sky) until its tiles show.
    public static List<NGUIProductUIController> Tab(JobRun run, int tab)
    {
        Click(Panel.transform.Find("Tag" + tab).gameObject);
        return Tiles(run);
    }

    /// Picks `mid` in the first popup and `leaf` in the second one it opens, until the leaf's tiles show.
    public static List<NGUIProductUIController> Pick(JobRun run, string mid, string leaf)
    {
        Item(run, "ClassList1", mid);
        Item(run, "ClassList2", leaf);
        return Tiles(run);
    }

    static void Item(JobRun run, string popup, string item)
    {
        Transform list = null;
        if (popup == "ClassList1") Click(Panel.transform.Find(popup).gameObject);
        Xunit.Assert.True(run.Until(delegate
        {
            foreach (Transform t in Panel.transform)
                if (t.name == "Drop-down List" && t.Find(item) != null) list = t.Find(item);
            return list != null;
        }, 50), "no " + item + " in " + popup);
        UICamera.Notify(list.gameObject, "OnHover", true);
        UICamera.Notify(list.gameObject, "OnPress", true);
        UICamera.Notify(list.gameObject, "OnPress", false);
        Click(list.gameObject);
    }

    /// The page button `page` of the product list, until that page's tiles show.
    public static List<NGUIProductUIController> Page(JobRun run, int page)
    {
        Click(Panel.transform.Find("ProductList/Products/Pages/" + page).gameObject);
        return Tiles(run);
    }

    /// The tiles of a list (the products' or "Materials/List") once the request is answered and every
    /// tile has its pictures.
    public static List<NGUIProductUIController> Tiles(JobRun run, string list = "ProductList/Products/List")
    {
        List<NGUIProductUIController> tiles = new List<NGUIProductUIController>();
        Xunit.Assert.True(run.Until(delegate
        {
            tiles.Clear();
            foreach (Transform t in Panel.transform.Find(list)) tiles.Add(t.GetComponent<NGUIProductUIController>());
            return tiles.Count > 0 && tiles.TrueForAll(t => t.isEnable);
        }, 2000), "no tiles in " + list);
        return tiles;
    }

    public static NGUIProductUIController Tile(List<NGUIProductUIController> tiles, string title)
    {
        return tiles.Find(t => t.ida.title == title);
    }

    /// Drags the tile's icon and drops it with the mouse over `point` as the view camera sees it: on the
    /// object there, or on nothing (the sky) when `onNothing`.
    public static void Drop(NGUIProductUIController tile, Vector3 point, bool onNothing = false)
    {
        GameObject icon = tile.transform.Find("DragIcon").gameObject;
        Camera cam = GameObject.Find("CameraView").GetComponent<Camera>();
        Input.mousePosition = cam.WorldToScreenPoint(point);
        RaycastHit hit;
        UICamera.hoveredObject = !onNothing && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, cam.cullingMask) ? hit.collider.gameObject : null;
        UICamera.Notify(icon, "OnDragStart", null);
        UICamera.Notify(icon, "OnDrag", new Vector2(300f, 0f));
        UICamera.Notify(icon, "OnDragEnd", null);
    }

    /// A catalogue product placed by drag and drop: the tab, the class in the popups, the tile, dropped
    /// over `point`, until `done`.
    public static void Place(JobRun run, int tab, string mid, string leaf, string title, Vector3 point, System.Func<bool> done)
    {
        Tab(run, tab);
        Drop(Tile(Pick(run, mid, leaf), title), point);
        Xunit.Assert.True(run.Until(done, 2000), "not placed; the host heard " + string.Join(", ", run.HostCalls.ToArray()));
    }

    /// True once the host heard a message starting with `start`.
    public static System.Func<bool> Heard(JobRun run, string start)
    {
        return () => run.HostCalls.Exists(c => c.StartsWith("unityExternal(" + start));
    }

    /// The loaded objects of a model (the container named after its md5 holds them).
    public static List<Transform> Loaded(string mid)
    {
        List<Transform> r = new List<Transform>();
        foreach (ObjectData od in Object.FindObjectsOfType(typeof(ObjectData)))
            if (od.lp.mid == mid)
                foreach (Transform t in od.transform) r.Add(t);
        return r;
    }
}
