/*
 * Shows a radial pop-up menu of design actions at a touched screen point and sends the chosen
 * action to the scene's CameraDesignController. Start works out two screen-space regions where the
 * menu's circle may appear and stores them in Database.showRects. SetPop turns on only the
 * requested menu items, lays them out around the pop, and moves the circle into the nearest
 * allowed region. Each button handler calls the controller. Most handlers then run ClearPop, which
 * lowers Database.showPop; Update copies that flag into show every frame.
 */
using System;
using System.Collections.Generic;
using Belridex.Common;
using HomeTypeCore;
using UnityEngine;

public class TouchPopManager : MonoBehaviour
{
    /// <summary>
    /// Only a per-frame copy of Database.showPop; to close the menu, set Database.showPop instead,
    /// as ClearPop does.
    /// </summary>
    public bool show = false;
    public GameObject pop;
    public GameObject circle;
    public GameObject[] targets;
    public Camera camera;

    /// <summary>
    /// Screen-space pixel regions that the circle is clamped into. They are built in Start from the
    /// current Screen size.
    /// </summary>
    public Rect[] showRects;
    private CameraDesignController cameraDesignController;

    /// <summary>
    /// angle and r are passed to GetPosotion to lay out the items; r drops to 110 in Start when
    /// Database.isTouch is "W".
    /// </summary>
    private float angle = 35;
    private float r = 170;

    private float rootScale = 1;

    public int popWidth = 360;
    public int popHeight = 410;

    void Start()
    {
        if (Database.isTouch == "W")
        {
            r = 110;
        }
        cameraDesignController = (CameraDesignController)FindObjectOfType(typeof(CameraDesignController));
        //1 这里作区域选择
        Rect tempRect = new Rect();
        // Each region is inset by half the pop size so the whole pop fits. With 360x410 this rect
        // spans x 520 to Screen.width-430 and y 205 to Screen.height-475.
        tempRect.x = 340 + (float)popWidth * 0.5f;
        tempRect.y = (float)popHeight * 0.5f;
        tempRect.width = Screen.width - 340 - 250 - popWidth;
        tempRect.height = Screen.height - 270 - popHeight;

        // With 360x410 this rect spans x 940 to Screen.width-180 and y 375 to Screen.height-305.
        Rect tempRect2 = new Rect();
        tempRect2.x = 760 + (float)popWidth * 0.5f;
        tempRect2.y = 170 + (float)popHeight * 0.5f;
        tempRect2.width = Screen.width - 760 - (float)popWidth;
        tempRect2.height = Screen.height - 170 - 100 - popHeight;

        showRects = new Rect[2];
        showRects[0] = tempRect;
        showRects[1] = tempRect2;
        Database.showRects = showRects;

    }
    void Update()
    {
        show = Database.showPop;
    }

    /// <summary>
    /// popIndies holds indexes into targets, in layout order; a null or empty array leaves the menu
    /// as it was. pos is a screen point, and its z is the depth ScreenToWorldPoint uses.
    /// </summary>
    public void SetPop(int[] popIndies, Vector3 pos)
    {
        if (popIndies == null || popIndies.Length == 0)
        {
            return;
        }
        // Every item is hidden first so that none from an earlier menu stays visible.
        foreach (GameObject g in targets)
        {
            NGUITools.SetActive(g, false);
        }
        List<Vector2> poss = HomeTypeCore.Utility.GetPosotion(popIndies.Length, angle, r);
        for (int i = 0; i < poss.Count; i++)
        {
            // Each popIndies value must be a valid index into targets.
            NGUITools.SetActive(targets[popIndies[i]], true);
            targets[popIndies[i]].transform.localPosition = poss[i];
        }
        // The pop is anchored at the raw touch point; only the circle is moved into an allowed
        // region.
        pop.transform.position = camera.ScreenToWorldPoint(pos);

        Vector3 temp = ResetCirclePos(pos);

        circle.transform.position = camera.ScreenToWorldPoint(temp);
    }

    /// <summary>
    /// Returns pos unchanged if any region contains it. Otherwise it picks the region whose centre
    /// is nearest, which is not always the region with the nearest edge, and clamps pos into it.
    /// </summary>
    private Vector3 ResetCirclePos(Vector3 pos)
    {
        bool inRect = false;
        Rect tarRect;
        tarRect = new Rect();
        float miniDis = float.PositiveInfinity;

        for (int i = 0; i < showRects.Length; i++)
        {
            if (showRects[i].Contains(pos))
            {
                inRect = true;
                tarRect = showRects[i];
                break;
            }
            else
            {
                float curDis = Vector2.Distance(pos, showRects[i].center);
                if (curDis < miniDis)
                {
                    miniDis = curDis;
                    tarRect = showRects[i];
                }
            }
        }
        if (inRect) //如果在指定区域内
        {
            return pos;
        }
        else
        {
            // Both Rect calls clamp to 0..1, so a point at (100, 900) clamped into a rect spanning
            // x 520..1000 and y 205..600 becomes (520, 600).
            Vector2 normalizedPos = Rect.PointToNormalized(tarRect, pos);
            return Rect.NormalizedToPoint(tarRect, normalizedPos);
        }
    }

    public void OnClickDelete()
    {
        cameraDesignController.OnDelete();
    }

    /// <summary>
    /// Does nothing unless a door was recorded in Database.doorDwp. currentOperate is set before
    /// TouchDoorAndWindow runs, and the menu is left open.
    /// </summary>
    public void OnClickDoor()
    {
        if (Database.doorDwp != null)
        {
            CameraDesignController.currentOperate = DesginOps.Door;
            cameraDesignController.TouchDoorAndWindow(Database.doorWindowMousePos, Database.doorDwp);

        }

    }

    public void OnClickWindow()
    {
        if (Database.windowDwp != null)
        {
            CameraDesignController.currentOperate = DesginOps.Window;
            cameraDesignController.TouchDoorAndWindow(Database.doorWindowMousePos, Database.windowDwp);
        }

    }

    public void OnClickBalcony()
    {
        cameraDesignController.OnBalcony();
        ClearPop();
    }

    public void OnHint()
    {
        cameraDesignController.OnToHideSegment();
        ClearPop();
    }

    /// <summary>
    /// Flips the door direction of the selected element and rebuilds its controller. Any exception
    /// here, such as when nothing is selected, is swallowed, so the menu is still cleared.
    /// </summary>
    public void OnDirection()
    {
        try
        {
            ElementController ec = CameraDesignController.selected.obj.GetComponent<ElementController>();
            if (ec.hd != null)
            {
                Debug.LogError(ec.hd.doorDirction);
                ec.ChangeDirection();
                CameraDesignController.selected.controller.ReBuild();
            }
        }
        catch (Exception)
        {
        }
        ClearPop();
    }

    /// <summary>
    /// Closes the menu, discards any active measurement, and resets the controller's current
    /// operation to None.
    /// </summary>
    void ClearPop()
    {
        Database.showPop = false;
        if (cameraDesignController.curMeasure != null)
        {
            cameraDesignController.curMeasure.Clear();
            cameraDesignController.curMeasure = null;
        }
        cameraDesignController.ClearOp(DesginOps.None);
    }
}
