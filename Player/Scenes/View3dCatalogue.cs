// Part of scene "<isTouch>3dView": the catalogue's left panel and what it opens. "LeftPanel" holds the
// panel controller with the class popups (their items bound to the controller's binding data, as
// NGUI's PropertyBinding does) and the tabs "Tag1".."Tag4", the toggles "TitleButton" (the material
// side) and "ClassTitle" (the products), the product list ("ProductList" over its panel "Products":
// tiles and page bar) and the material list ("Materials"). The product tooltip (NGUIDescribeController)
// and the JSonManager sit on the UI root, where the tiles and lists look for them; the right-click
// menu has its own UI root with the two UI cameras it switches. The tile and page-button prefabs are
// registered for Resources.Load.
using HomeTypeCore;
using UnityEngine;

namespace Player.Scenes
{
    public static class View3dCatalogue
    {
        public static NGUI3DLeftPanelController LeftPanel(GameObject ui, UICamera uiCamera)
        {
            // The lists send their requests through the JSonManager on the UI root.
            SceneKit.Add<JSonManager>(ui);
            GameObject left = SceneKit.Child(ui, "LeftPanel");
            NGUI3DLeftPanelController lp = SceneKit.Add<NGUI3DLeftPanelController>(left);
            lp.commLoadingProduct = SceneKit.Loading(left, "Loading");
            NGUIClassShowController cs = SceneKit.Add<NGUIClassShowController>(left);
            cs.popList_1 = Popup(left, cs, "ClassList1", "bindingData_1");
            cs.popList_2 = Popup(left, cs, "ClassList2", "bindingData_2");
            for (int i = 1; i < Database.bigClassIDs.Length; i++)
            {
                UIToggle tab = SceneKit.Toggle(left, "Tag" + i);
                tab.group = 1;
                Call(tab.onChange, lp, "OnTagChange", tab.gameObject);
            }
            // The material side first, so that the products' toggle starting on has the last word.
            Call(Side(left, "TitleButton", false).onChange, lp, "SwitchClassAndMaterial", "Material");
            Call(Side(left, "ClassTitle", true).onChange, lp, "SwitchClassAndMaterial", "Class");

            GameObject list = SceneKit.Child(left, "ProductList");
            NGUIProductsListController plc = SceneKit.Add<NGUIProductsListController>(list);
            lp.productPanel = SceneKit.Child(list, "Products");
            plc.listContainer = SceneKit.Child(lp.productPanel, "List");
            SceneKit.Add<UIGrid>(plc.listContainer);
            plc.pageContainer = SceneKit.Child(lp.productPanel, "Pages");
            SceneKit.Add<UITable>(plc.pageContainer);

            lp.materialPanel = SceneKit.Hidden(left, "Materials");
            NGUIMaterialsListController mlc = SceneKit.Add<NGUIMaterialsListController>(lp.materialPanel);
            mlc.listContainer = SceneKit.Child(lp.materialPanel, "List");
            SceneKit.Add<UIGrid>(mlc.listContainer);
            mlc.pageContainer = SceneKit.Child(lp.materialPanel, "Pages");
            SceneKit.Add<UITable>(mlc.pageContainer);

            NGUIDescribeController dc = SceneKit.Add<NGUIDescribeController>(ui);
            dc.m_camera = uiCamera.camera;
            dc.openDelay = 0.5f;
            dc.panel = SceneKit.Hidden(ui, "Describe");
            foreach (string label in new[] { "Title", "Price", "Spec", "Describe" })
                SceneKit.Label(dc.panel, label, "");
            SceneKit.Button(dc.panel, "Button1", null, null);
            SceneKit.Button(dc.panel, "Button2", dc, "OnBuy");
            return lp;
        }

        /// The right-click menu (NGUIRightMenuController, hidden until it pops) on its own UI root, whose
        /// camera draws UI_Max and the RightPopUp layer the menu moves to; a second UI camera draws UI_Mid,
        /// the one the open menu mutes. The foot-line panel sends its height field, the ceiling panel its
        /// two toggles (add tiles, delete tiles); the title closes the menu.
        public static NGUIRightMenuController RightMenu(GameObject comm)
        {
            int max = SceneKit.LayerOf(LayerName.UI_Max);
            GameObject root = SceneKit.UIRootObject("UI_Menu_Root", max, SceneKit.Mask(LayerName.UI_Max, LayerName.RightPopUp), out UICamera uiCamera);
            GameObject mid = SceneKit.Child(root, "MidCamera");
            SceneKit.Add<Camera>(mid).cullingMask = SceneKit.Mask(LayerName.UI_Mid);
            SceneKit.Add<UICamera>(mid).eventReceiverMask = SceneKit.Mask(LayerName.UI_Mid);
            GameObject menu = SceneKit.Hidden(root, "RightMenu");
            SceneKit.Add<UISprite>(menu).SetDimensions(200, 120);
            NGUIRightMenuController rm = SceneKit.Add<NGUIRightMenuController>(menu);
            rm.uiCamera = uiCamera;
            rm.camera = uiCamera.camera;
            rm.sendComm = new SignalSends();
            rm.sendComm.receives = new[] { new ReceiverItem { receiver = comm, action = "UnityFun" } };
            SceneKit.Button(menu, "Title", rm, "OnClickTitle");
            rm.panelWallHeight = SceneKit.Child(menu, "WallHeight");
            SceneKit.Button(rm.panelWallHeight, "OK", rm, "OnSubmitWallHeight", SceneKit.InputField(rm.panelWallHeight, "Height"));
            rm.panelCeiling = SceneKit.Child(menu, "Ceiling");
            UIToggle add = SceneKit.Toggle(rm.panelCeiling, "Add");
            UIToggle delete = SceneKit.Toggle(rm.panelCeiling, "Delete");
            add.group = delete.group = 3;
            EventDelegate ok = new EventDelegate(rm, "OnSubmitCeiling");
            ok.parameters = new[] { new EventDelegate.Parameter { obj = add, field = "value" }, new EventDelegate.Parameter { obj = delete, field = "value" } };
            EventDelegate.Add(SceneKit.Button(rm.panelCeiling, "OK", null, null).onClick, ok);
            SceneKit.Activate(root);
            return rm;
        }

        static UIPopupList Popup(GameObject parent, NGUIClassShowController cs, string name, string data)
        {
            GameObject go = SceneKit.Child(parent, name);
            SceneKit.Add<BoxCollider>(go);
            SceneKit.Label(go, "Label", "");
            UIPopupList p = SceneKit.Add<UIPopupList>(go);
            PropertyBinding b = SceneKit.Add<PropertyBinding>(go);
            b.source = new PropertyReference(cs, data);
            b.target = new PropertyReference(p, "items");
            return p;
        }

        static UIToggle Side(GameObject parent, string name, bool on)
        {
            UIToggle t = SceneKit.Toggle(parent, name);
            t.group = 2;
            t.startsActive = on;
            return t;
        }

        /// Adds a call of `method` on `target` with one fixed argument (an object or a value).
        static void Call(System.Collections.Generic.List<EventDelegate> list, MonoBehaviour target, string method, object arg)
        {
            EventDelegate d = new EventDelegate(target, method);
            EventDelegate.Parameter p = new EventDelegate.Parameter();
            if (arg is Object) p.obj = (Object)arg;
            else p.value = arg;
            d.parameters = new[] { p };
            EventDelegate.Add(list, d);
        }

        /// The prefabs the lists load: a tile (title, icon, and the drag icon the user drags) and the
        /// page buttons (a button with its number).
        public static void RegisterPrefabs()
        {
            GameObject tile = new GameObject("UI_Product");
            SceneKit.Add<UITexture>(ChildOf(tile, "Icon"));
            SceneKit.Add<UILabel>(ChildOf(tile, "Title"));
            GameObject drag = ChildOf(tile, "DragIcon");
            drag.AddComponent<BoxCollider>();
            SceneKit.Add<UITexture>(drag);
            SceneKit.Add<NGUIDargController>(drag).cloneOnDrag = true;
            Resources.Register("UI_Product", tile);
            foreach (string name in new[] { "UI_PageCode", "UI_PageCodeSelect", "UI_PageCode_Fix", "UI_PageCodeSelect_Fix" })
            {
                GameObject page = new GameObject(name);
                page.AddComponent<BoxCollider>();
                page.AddComponent<UIButton>();
                SceneKit.Add<UILabel>(ChildOf(page, "Label"));
                Resources.Register(name, page);
            }
        }

        static GameObject ChildOf(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }
    }
}
