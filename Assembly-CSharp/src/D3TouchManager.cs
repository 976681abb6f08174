/*
 * Builds the circular menu of 3D view-mode icons and switches the camera view when one of them is
 * toggled on. Start places the icons and a marker dot on arcs with the same count, spacing and
 * rotation, so dot position i lines up with icon i. Icon names are recorded in order, and
 * OnCameraIconChange maps an icon's index to a view mode. Before switching, it returns selected
 * models to the User layer and usually clears the selection. The one view that needs a selection
 * is refused without one, and the previous icon is then toggled back on.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

public class D3TouchManager : MonoBehaviour {

    public GameObject[] viewIcons;
    public GameObject dot;
    /// <summary>
    /// Marker positions, one per icon and in the same order, computed on a smaller radius than the
    /// icons.
    /// </summary>
    Vector3[] dotpos;
    /// <summary>
    /// Icon names in placement order. The position of a name here is the index that
    /// OnCameraIconChange turns into a view mode, so the order of viewIcons in the inspector
    /// decides which icon means which view.
    /// </summary>
    List<string> viewIconNames;

    CameraViewController cvc;
    NGUIObjectTransform nguiObjectTransform;

    void Start () {
	    int viewNum = viewIcons.Length;
	    float side = 30f;
	    float radius = 170f;
	    float iconRadius = 106;
	    float angle = -58;  
        // When Database.isTouch is "W", both the icon and marker radii are smaller.
        if(Database.isTouch =="W")
        {
            radius = 120;
            iconRadius = 85;
        }
	    List<Vector2> viewPosList=HomeTypeCore.Utility.GetPosotion(viewNum,side,radius);
	    // The arc positions are reversed and then rotated about the origin. The marker list gets
	    // the same two steps so both lists stay index-aligned.
	    viewPosList.Reverse ();
	    Vector3[] viewPos=HomeTypeCore.Utility.RotateVS(viewPosList.ToArray(),angle,Vector3.zero);
	    viewIconNames = new List<string>();
	    for(int i=0;i<viewIcons.Length;i++)
	    {
		    viewIcons[i].transform.localPosition=viewPos[i];
            viewIconNames.Add(viewIcons[i].name);
	    }
	
        List<Vector2> iconPosList = HomeTypeCore.Utility.GetPosotion(viewNum,side,iconRadius);
	    iconPosList.Reverse ();
        dotpos = HomeTypeCore.Utility.RotateVS(iconPosList.ToArray(), angle, Vector3.zero);

        cvc = (CameraViewController)FindObjectOfType(typeof(CameraViewController));
        nguiObjectTransform = (NGUIObjectTransform)FindObjectOfType(typeof(NGUIObjectTransform));
        // Starts as BirdView, so the fallback in OnCameraIconChange can restore an icon even
        // before any switch.
        Database.lastViewModeName = ViewModeName.BirdView;
          
    }

    public void OnCameraIconChange(GameObject obj)
    {
        if (Database.isScreenWindowPop)
        {
            return;
        }
        // Null until Start runs, so toggle callbacks fired during setup are ignored.
        if(viewIconNames == null)
        {
            return;
        }
        Database.showPop = false;
        // Returns each selected model to the User layer before the view changes, including the
        // switch into AloneView, which keeps the selection.
        ModityLayer();
        Debug.LogError(viewIconNames.Count);
        int index = viewIconNames.IndexOf(obj.name);
        // Only a toggle that is now on, with a name found in the list, proceeds.
        if (index != -1 && obj.GetComponent<UIToggle>().value)
        {
            SetDotIcon(index);
            ViewModeName next = ViewModeName.Empty;
            switch(index)
            {
                case 0:
                    nguiObjectTransform.CancelSelectAll();
                    next = ViewModeName.TopView;
                    nguiObjectTransform.ExitFromAlone();
                    break;
                case 1:
                    nguiObjectTransform.CancelSelectAll();
                    next = ViewModeName.BirdView;
                    nguiObjectTransform.ExitFromAlone();
                    break;
                case 2:
                    nguiObjectTransform.CancelSelectAll();
                    next = ViewModeName.TripView;
                    nguiObjectTransform.ExitFromAlone();
                    break;
                case 3:
                    // Index 3 is AloneView. It keeps the selection and is allowed only when
                    // something is selected. Otherwise next stays Empty.
                    if (Database.selectedObjects != null && Database.selectedObjects.Count > 0)
                    {
                        next = ViewModeName.AloneView;
                    }
                    break;
                case 4:
                    nguiObjectTransform.CancelSelectAll();
                    next = ViewModeName.RealityView;
                    nguiObjectTransform.ExitFromAlone();
                    break;
                case 5:
                    nguiObjectTransform.CancelSelectAll();
                    next = ViewModeName.ThirdView;
                    nguiObjectTransform.ExitFromAlone();
                    break;
            }
            if(next!= ViewModeName.Empty)
            {
                // The last mode is recorded before CameraSwitch so it is already current if the
                // switch triggers more callbacks.
                Database.lastViewModeName = next;
                cvc.CameraSwitch(next);
            }else
            {
                //not effect can'nt change
                if(Database.lastViewModeName == ViewModeName.TopView)
                {
                    viewIcons[0].GetComponent<UIToggle>().value = true;
                }else if(Database.lastViewModeName == ViewModeName.BirdView)
                {
                    viewIcons[1].GetComponent<UIToggle>().value = true;
                }else if (Database.lastViewModeName == ViewModeName.TripView)
                {
                    viewIcons[2].GetComponent<UIToggle>().value = true;
                }else if (Database.lastViewModeName == ViewModeName.AloneView)
                {
                    viewIcons[3].GetComponent<UIToggle>().value = true;
                }else if (Database.lastViewModeName == ViewModeName.RealityView)
                {
                    viewIcons[4].GetComponent<UIToggle>().value = true;
                }else if (Database.lastViewModeName == ViewModeName.ThirdView)
                {
                    viewIcons[5].GetComponent<UIToggle>().value = true;
                }
            }

        }
    }

    void SetDotIcon(int i)
    {
	    dot.transform.localPosition=dotpos[i];
    }

    void ModityLayer()
    {
        // Nothing to restore when there is no selection list. Selected objects whose container has
        // no ObjectData are skipped.
        if (Database.selectedObjects == null)
        {
            return;
        }
        foreach (SelectedObject so in Database.selectedObjects)
        {
            ObjectData od = so.container.GetComponent<ObjectData>();
            if (od != null)
            {
                od.ModifyLayer(LayerName.User, ModifyType.Model, so.model);
            }
        }

    }
}
