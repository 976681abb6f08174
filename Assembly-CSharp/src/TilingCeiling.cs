/*
 * Draws two immediate-mode radio toggles beside the parent object and keeps the chosen mode in
 * type, which starts as Add. The toggles are drawn only while the parent exists and is active.
 */
using UnityEngine;
using HomeTypeCore;

public class TilingCeiling : MonoBehaviour {

    public TilingCeiling.Type type;
    
    public enum Type
    {
        Empty = 0,
        Add,
        Delete,
    }
    private string[] radioName = new string[] { "添加平铺", "删除平铺" };
    /// <summary>
    /// radioInt indexes the single true entry in radioValue; both must change together.
    /// </summary>
    private bool[] radioValue = new bool[] { true, false };
    private int radioInt = 0;
    private Rect rect;
	// Use this for initialization
	void Start () {
        if (transform.parent != null)
        {
            Vector3 pPosition = transform.parent.position;
            // The parent's position is used as a screen point, and because GUI y counts down from
            // the top, Screen.height minus y converts it.
            rect = new Rect(pPosition.x + 10, Screen.height - pPosition.y + 36, 100, 25);
            type = Type.Add;
        }
    }

    void OnGUI()
    {
        if (transform.parent == null)
            return;
        
        if (!transform.parent.gameObject.activeSelf)
            return;

        for (int i = 0; i < radioName.Length; i++)
        {
            Rect newRect = rect;
            newRect.y += i * 30;

            // GUI.Toggle returns the new value, so a mismatch means the user clicked this button
            // in the current event.
            if (radioValue[i] != GUI.Toggle(newRect, radioValue[i], radioName[i]))
            {

                // Example: with Add active (radioInt 0), clicking the second toggle gives
                // radioValue {false, true}, radioInt 1 and type Delete.
                radioValue[i] = true;
                radioValue[radioInt] = false;
                radioInt = i;
                if (radioInt == 0)
                {
                    type = Type.Add;
                }
                else if (radioInt == 1)
                {
                    type = Type.Delete;
                }
            }
        }
    }
	
}
