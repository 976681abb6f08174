/*
 * Sets up the screen areas where the selection pop-up may appear, publishes them through Database,
 * and routes each pop-up button to the scene's NGUIViewEventManager or NGUIObjectTransform. Start
 * looks both of these up once, so the button handlers depend on Start having run first.
 */
using UnityEngine;

public class D3TouchPopManager : TouchPopManagerBase
{
    private NGUIViewEventManager nguiViewEventManager;
    private NGUIObjectTransform nguiObjectTransform;

	// Use this for initialization
	void Start () {
        if (Database.isTouch == "W")
            r = 110;
        
        // Each area is inset by half the pop-up size and shrunk by its full size. For example,
        // with Screen.width 1920 and popWidth 200, x is 440 and width is 1130, so the area ends at
        // 1570, which is 250 plus half the pop-up in from the right edge.
        Rect rfront = new Rect();
        rfront.x = 340 + popWidth * 0.5f;
        rfront.y = 0 + popHeight * 0.5f;
        rfront.width = Screen.width - 340 - 250 - popWidth;
        rfront.height = Screen.height - 270 - popHeight;

        Rect rup = new Rect();
        rup.x = 340 + 420 + popWidth * 0.5f;
        rup.y = 170 + popHeight * 0.5f;
        rup.width = Screen.width - 340 - 420 - popWidth;
        rup.height = Screen.height - 170 - 100 - popHeight;

        showRects = new Rect[] { rfront, rup };
        Database.showRects = showRects;

        nguiViewEventManager = (NGUIViewEventManager)FindObjectOfType(typeof(NGUIViewEventManager));
        nguiObjectTransform = (NGUIObjectTransform)FindObjectOfType(typeof(NGUIObjectTransform));
	}

    public void OnClickDelete()
    {
        nguiViewEventManager.OnDelete();
        Database.showPop = false;
    }

    public void OnClickCopy()
    {
        nguiViewEventManager.OnCopies();
    }

    public void OnCenter()
    {
        nguiViewEventManager.OnToCenter();
    }

    public void OnLeftRotation()
    {
        nguiViewEventManager.HandleRotation(-15);
    }

    public void OnRightRotation()
    {
        nguiViewEventManager.HandleRotation(15f);
    }

    public void OnCancelSelect()
    {
        Database.showPop = false;
        nguiObjectTransform.CancelSelectAll();
    }
}
