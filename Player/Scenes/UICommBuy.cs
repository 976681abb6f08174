// The buy list of scene "UI_Comm" (UICommScene): the toolbar's buy button (OnBuy) and the group button
// (OnGroup, which saves the placed furniture as a group), and the window NGUIBuyManager fills: the rows'
// grid "List" in its scroll view with the bar, the totals of pieces, price and area, and the button that
// adds the ticked rows to the web cart. The row prefab "UI_BuyList" holds the children NGUIBuyItem finds
// by name: the labels, the count and area inputs with their captions, the tick, the delete button and
// the picture.
using UnityEngine;

namespace Player.Scenes
{
    public static class UICommBuy
    {
        public static GameObject Build(NGUICommUIController c, GameObject root)
        {
            SceneKit.Button(c.top, "Buy", c, "OnBuy");
            SceneKit.Button(c.top, "Group", c, "OnGroup");
            GameObject window = SceneKit.Hidden(root, "Buy");
            NGUIBuyManager b = SceneKit.Add<NGUIBuyManager>(window);
            GameObject view = SceneKit.Child(window, "ScrollView");
            SceneKit.Add<UIPanel>(view);
            b.scrollView = SceneKit.Add<UIScrollView>(view);
            b.listContainer = SceneKit.Child(view, "List");
            SceneKit.Add<UIGrid>(b.listContainer);
            b.bar = SceneKit.Add<UIScrollBar>(SceneKit.Child(window, "ScrollBar"));
            b.totalNumber = SceneKit.Label(window, "TotalNumber", "0");
            b.totalPrice = SceneKit.Label(window, "TotalPrice", "0.00");
            b.totalArea = SceneKit.Label(window, "TotalArea", "0.00");
            SceneKit.Button(window, "AddToShopCart", b, "OnAddToShopCart");
            return window;
        }

        public static void RegisterPrefabs()
        {
            GameObject row = SceneKit.Root("UI_BuyList");
            foreach (string label in new[] { "Brand", "ProductName", "Price", "ProductId", "LabelNumber", "LabelArea" })
                SceneKit.Label(row, label, "");
            SceneKit.InputField(row, "Number");
            SceneKit.InputField(row, "Area");
            SceneKit.Toggle(row, "Select");
            SceneKit.Button(row, "Del", null, null);
            SceneKit.Add<UITexture>(SceneKit.Child(row, "Texture"));
            SceneKit.Prefab(row);
        }
    }
}
