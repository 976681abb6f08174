/*
 * Holds the same pop-up placement logic as TouchPopManager, without its button handlers or its
 * Start. showRects therefore has to be assigned in the Inspector or by a subclass before SetPop
 * runs, and r is protected so that a subclass can change the layout radius.
 */
using System;
using System.Collections.Generic;
using Belridex.Common;
using HomeTypeCore;
using UnityEngine;
using TouchScript.Gestures;
using TouchScript;
using TouchScript.Gestures.Simple;

public class TouchPopManagerBase : MonoBehaviour
{
    public bool show = false;
    public GameObject pop;
    public GameObject circle;
    public GameObject[] targets;
    public Camera camera;

    /// <summary>
    /// ResetCirclePos reads these regions directly, so a null array throws there.
    /// </summary>
    public Rect[] showRects;

    private float angle = 35;
    protected float r = 170;

    private float rootScale = 1;

    public int popWidth = 360;
    public int popHeight = 410;

    void Update()
    {
        show = Database.showPop;
    }

    /// <summary>
    /// Hides all targets, then shows and lays out the ones listed in popIndies; a null or empty
    /// array returns without any change.
    /// </summary>
    public void SetPop(int[] popIndies, Vector3 pos)
    {
        if (popIndies == null || popIndies.Length == 0)
        {
            return;
        }
        foreach (GameObject g in targets)
        {
            NGUITools.SetActive(g, false);
        }
        List<Vector2> poss = HomeTypeCore.Utility.GetPosotion(popIndies.Length, angle, r);
        for (int i = 0; i < poss.Count; i++)
        {
            NGUITools.SetActive(targets[popIndies[i]], true);
            targets[popIndies[i]].transform.localPosition = poss[i];
        }
        pop.transform.position = camera.ScreenToWorldPoint(pos);

        Vector3 temp = ResetCirclePos(pos);

        circle.transform.position = camera.ScreenToWorldPoint(temp);
    }

    /// <summary>
    /// An inside point is returned as is. For an outside point, the region with the nearest centre
    /// is chosen and the point is clamped onto its border.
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
            Vector2 normalizedPos = Rect.PointToNormalized(tarRect, pos);
            return Rect.NormalizedToPoint(tarRect, normalizedPos);
        }
    }

}
