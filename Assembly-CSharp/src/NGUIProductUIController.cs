/*
 * Fills one product tile: it sets the title from ImageData, turns the title red when the model URL
 * lists the Android platform, and loads the icon and the drag icon at the same time. Each
 * successful load lowers loadNum from 2. isEnable becomes true only after both loads succeed, and
 * stays false if either one fails. When update is set, the downloaded bytes are saved through
 * Database.lfc under their URL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;

public class NGUIProductUIController : MonoBehaviour
{
    public	ImageData	ida;
    public  bool        isEnable;

	private UILabel		label;
    private UITexture	texture;
    private UITexture	dragTexture;

    private int         loadNum;

	void Awake () {

        label = GetComponentInChildren<UILabel>();
		texture	= GetComponentInChildren<UITexture>();
        dragTexture = transform.FindChild("DragIcon").GetComponent<UITexture>();

        // One count for each of the two image loads.
        loadNum = 2;
	}

    void Start()
    {
        // ida must be assigned before Start runs; the list controller does this right after
        // AddComponent. A tile without it keeps its prefab contents.
        if (ida != null && label != null && texture != null)
        {
            NGUIDargController dragController = GetComponentInChildren<NGUIDargController>();
            if (dragController != null)
            {
                // The instance ID makes the name unique, so the drag controller can refer back to
                // this exact tile.
                name = "product_icon_" + GetInstanceID();
                dragController.parentID = name;
            }

            label.text = ida.title;

            if (Utility.HasPlatform(ida.modelURL, PlatformType.Android))
            {
                label.gradientTop = Color.red;
                label.gradientBottom = Color.red;
            }

            StartCoroutine(LoadIcon(ida.icon, ida.update));
            StartCoroutine(LoadDragIcon(ida.dragIcon, ida.update));
        }
    }

    IEnumerator LoadIcon(string url, bool update)
    {
        WWW www = new WWW(Utility.GetPath(url));
        yield return www;
        if (www.error == null && www.texture != null)
        {
            texture.mainTexture = www.texture;

            if (update)
                Database.lfc.Save(www.bytes, url);

            loadNum--;

            Completed();
        }
    }

    IEnumerator LoadDragIcon(string url, bool update)
    {
        WWW www = new WWW(Utility.GetPath(url));
        yield return www;
        if (www.error == null && www.texture != null)
        {
            dragTexture.mainTexture = www.texture;

            if (update)
                Database.lfc.Save(www.bytes, url);

            loadNum--;

            Completed();
        }
    }

    void Completed()
    {
        if (loadNum == 0)
            isEnable = true;
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        ida = null;
        label = null;
        texture = null;
        dragTexture = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
