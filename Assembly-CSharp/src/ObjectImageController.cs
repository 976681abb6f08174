/*
 * Controls one thumbnail tile. It downloads the tile's icon and drag icon from its ImageData,
 * highlights itself and shows a description on hover, and lets the user drag the icon out of the
 * panel. On release outside the panel it builds a semicolon-separated key=value command from the
 * ImageData and the view mode. It sends that command through SignalSends to the object named
 * Manager. Hover also writes the tile's index into LeftPanelController, and clicks and double
 * clicks serve a FileListController when one sits above the tile.
 */
using UnityEngine;
using System.Collections;
using HomeTypeCore;

public class ObjectImageController : MonoBehaviour
{
    public GameObject describe;
    public bool enterDescribe = false;
    public ImageData ida;
    public bool EnabledClick;

    /// <summary>
    /// Turns true only once every started download has succeeded; hover descriptions and dropping
    /// both wait for it.
    /// </summary>
    bool loaded = false;
    Transform plane;
    public SignalSends sendManager;

    public GUITexture followIcon;
    private string comm = string.Empty;

    /// <summary>
    /// Counts downloads still pending: it rises as each load starts and falls on each success.
    /// </summary>
    private int loadNum = 0;
    private tk2dSprite sprite;

    void Start()
    {
        // The panel controller sits two levels up, above the image canvas. It is null when the
        // tile lives elsewhere, and hover code checks for that.
        leftController = transform.parent.parent.GetComponent<LeftPanelController>();
        sendManager = new SignalSends();
        sendManager.receives = new ReceiverItem[1];
        sendManager.receives[0] = new ReceiverItem();
        // Every command goes to the object named Manager through its OnDragDrop action.
        sendManager.receives[0].receiver = GameObject.Find("Manager");
        sendManager.receives[0].action = "OnDragDrop";

        if (comm == string.Empty)
            comm = "command=LoadObject;mid=abcde-12345;url=http://3d.calvavel.cc/upload/unity3d/demo/model3dfile/keting_shafa_1.unity3d";
        plane = transform.Find("Plane");
        followIcon = transform.Find("DragIcon").guiTexture;
        sprite = GetComponent<tk2dSprite>();

        // Without ImageData or a Plane child nothing loads, so loaded stays false and the tile
        // cannot be dropped.
        if (ida != null && plane != null)
        {
            if (ida.icon != string.Empty)
            {
                loadNum++;
                StartCoroutine(StartLoadIcon(ida.icon, ida.update));
            }
            if (ida.dragIcon != string.Empty)
            {
                loadNum++;
                StartCoroutine(StartLoadDragIcon(ida.dragIcon, ida.update));
            }
            if (ida.gotoURL != string.Empty)
            {

            }
        }
    }

    IEnumerator StartLoadIcon(string url, bool update)
    {
        // When update is set, the downloaded bytes are also saved through Database.lfc under the
        // original url.
        WWW www = new WWW(Utility.GetPath(url));
        yield return www;
        if (www.error == null && www.texture != null)
        {
            plane.renderer.material.mainTexture = www.texture;
            if (update)
            {
                Database.lfc.Save(www.bytes, url);
            }
            loadNum--;
            Completed();
        }
        www = null;
    }

    IEnumerator StartLoadDragIcon(string url, bool update)
    {
        WWW www = new WWW(Utility.GetPath(url));
        yield return www;
        // The drag icon only counts as loaded if the DragIcon child's texture holder was found.
        if (www.error == null && www.texture != null && followIcon != null)
        {
            followIcon.texture = www.texture;
            if (update)
            {
                Database.lfc.Save(www.bytes, url);
            }
            loadNum--;
            Completed();
        }
        www = null;
    }

    void Completed()
    {
        if (loadNum == 0)
        {
            loaded = true;
        }
    }

    float last = 0f;
    void OnMouseDown()
    {
        // Two presses within 0.3 s count as a double click, which opens the file through a
        // FileListController two levels up if there is one.
        if (Time.time - last < 0.3f)
        {
            FileListController f = transform.parent.parent.GetComponent<FileListController>();
            if (f != null)
                f.OnOpenFile();
        }
        last = Time.time;
    }

    void OnClick()
    {
        // EnabledClick decides whether a click also stores this tile's data as the file list's
        // static selection. Highlighting happens either way.
        if (EnabledClick)
            FileListController.selectedHomeTypeData = ida;
        SelectIt();
    }

    void SelectIt()
    {
        // Hides the PlaneBg highlight on every sibling tile, this one included, then shows only
        // this tile's.
        foreach (Transform t in transform.parent)
        {
            Transform p = t.transform.FindChild("PlaneBg");
            if (p != null)
                p.gameObject.SetActive(false);
        }
        if (transform.FindChild("PlaneBg") != null)
            transform.FindChild("PlaneBg").gameObject.SetActive(true);
    }

    Color overColor = new Color(1f, 0x52 / 255.0f, 0xF4 / 255.0f);
    Color exitColor = Color.white;
    LeftPanelController leftController;
    void OnMouseOver()
    {
        //让物件保持停靠在下面的面板上
        Database.overInPanel = true;
        if (leftController != null)
        {
            // The tile name is its index from SetImage, which lets LeftPanelController's OnGUI
            // hide the neighbouring label.
            leftController.curSelectedIndex = (int)HomeTypeCore.Utility.ParseInt(name);
        }

        if (describe != null && loaded)
        {
            // Shifting the description 10 units along -z and onto the Normal layer shows it.
            // OnMouseExit restores pos and the NoImage layer unless enterDescribe is set.
            describe.transform.localPosition = describe.GetComponent<NGUIDescribeController>().pos - Vector3.forward * 10;
            HomeTypeCore.Utility.FindChildSetLayer(describe.transform, LayerMask.NameToLayer(LayerName.Normal.ToString()));
        }
        sprite.color = overColor;
    }

    void OnMouseExit()
    {
        if (leftController != null)
        {
            leftController.curSelectedIndex = -1;
        }

        if (describe != null && !enterDescribe)
        {
            describe.transform.localPosition = describe.GetComponent<NGUIDescribeController>().pos;
            HomeTypeCore.Utility.FindChildSetLayer(describe.transform, LayerMask.NameToLayer(LayerName.NoImage.ToString()));
        }
        sprite.color = exitColor;
    }

    void OnMouseDrag()
    {
        if (followIcon != null && followIcon.texture != null && loaded)
        {
			// A pointer x above 233 pixels counts as outside the panel, so releasing there drops
			// the item. At 233 or less, OnMouseUp sends nothing.
			if(Input.mousePosition.x >233)
			{
				Database.overInPanel = false;
			}
			else
			{
        		Database.overInPanel = true;
			}
            followIcon.gameObject.SetActive(true);
            Vector3 v = Input.mousePosition;
            Vector3 pos = Vector3.zero;
            // GUITexture positions use viewport units, so pixels are divided by screen size; (512,
            // 384) on a 1024x768 screen becomes (0.5, 0.5).
            pos.x = v.x / Screen.width;
            pos.y = v.y / Screen.height;
            followIcon.transform.position = pos;
        }
    }

    void OnMouseUp()
    {
        if (!loaded)
            return;

        if (followIcon != null)
        {
            followIcon.gameObject.SetActive(false);
        }

        if (Database.overInPanel)
            return;

        comm = string.Empty;
		
		// In AloneView every drop replaces a material, whatever ida.type is. Otherwise the type
		// picks the command, and a type without a branch leaves comm empty, so nothing is sent.
		if(Database.state.curViewMode == ViewModeName.AloneView)
			comm = PutMaterial();
		else
		{
	        if (ida.type == ImageDataType.ModelObject)
	        {
	            comm = PutModelObject();
	        }
	        if (ida.type == ImageDataType.FixMaterial)
	        {
				comm = PutFixedMaterial();
	        }
	        if (ida.type == ImageDataType.GroupObject)
	        {
	            comm = PutGroupModels();
	        }
	        if(ida.type == ImageDataType.Window)
	        {
	            comm = PutWindow();
	        }
			if(ida.type == ImageDataType.Door)
			{
	            comm = PutDoor();
			}
		}
        if (comm != string.Empty && sendManager != null)
        {
            sendManager.SendSigna(this, comm);
        }
    }

    string PutModelObject()
    {
        string comm = string.Empty;
        // Only http URLs carry the update flag; other URLs send the same command without it.
        if (ida.modelURL.IndexOf("http://") >= 0)
        {
            comm = "command=LoadObject;mid=" + ida.modelId + ";url=" + ida.modelURL + ";title=" + ida.title + ";update=" + ida.update + ";posFlag=" + ida.posFlag;
        }
        else
        {
            comm = "command=LoadObject;mid=" + ida.modelId + ";url=" + ida.modelURL + ";title=" + ida.title + ";posFlag=" + ida.posFlag;
        }
        return comm;
    }

    /// <summary>
    /// Needs at least one selected object with at least one material, and the first material's name
    /// tells the receiver what to replace. A non-http URL instead loads a model from a fixed
    /// folder.
    /// </summary>
    string PutMaterial()
    {
        string comm = string.Empty;
        if (ida.modelURL.IndexOf("http://") >= 0)
        {
            string matName = Database.selectedObjects[0].matList[0].name;
            comm = "command=ReplaceMaterial;maturl=" + ida.modelURL + ";maturlName=" + matName + ";";
        }
        else
        {
            comm = "command=LoadObject;mid=abcde-12345;url=http://3d.calvavel.cc/upload/unity3d/demo/model3dfile/" + ida.modelURL;
        }
        return comm;
    }

    string PutFixedMaterial()
    {
        string comm = string.Empty;
        // Uses matURL, not modelURL.
        comm = "command=ReplaceFixedMaterial;maturl=" + ida.matURL;
        return comm;
    }

    string PutGroupModels()
    {
        // An inline group string is sent at once. Otherwise LoadGroupUrl downloads the group text
        // and sends it later, and the empty return stops OnMouseUp from sending anything now.
        if (ida.groupString != null && ida.groupString != string.Empty)
            return "command=BatchLoad;" + ida.groupString;
        if (ida.groupUrl != null)
        {
            StartCoroutine(LoadGroupUrl(ida.groupUrl));
        }
        return string.Empty;
    }

    IEnumerator LoadGroupUrl(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && sendManager != null)
        {
            sendManager.SendSigna(this, "command=BatchLoad;" + www.text);
        }
        www = null;
    }

    string PutDoor()
    {
        string comm = string.Empty;
        // Size is width, height and rise joined by commas. Animation type Translate and layer
        // StickObject are the same for every door and window.
        comm = "command=PutDoor;url=" + ida.modelURL + ";mid=" + ida.modelId + ";size=" + ida.modelWidth + "," + ida.modelHeight + "," + ida.modelRise;
        comm += ";animType=" + FurnitureAnimType.Translate.ToString() + ";objLayer=" + LayerName.StickObject.ToString();
        comm += ";dirction=" + ida.dirction.ToString();
        comm += ";holeType=" + ida.holeType.ToString();
		comm += ";iconMatResource=" + ida.iconMatResource;
        return comm;
    }

    string PutWindow()
    {
        // Windows send exactly the same PutDoor command, so the receiver cannot tell them apart by
        // command name.
        return PutDoor();
    }

    void OnBuy()
    {
        if (ida.gotoURL != string.Empty)
        {
            // Backslashes are doubled first, then quotes are escaped and line breaks dropped, so
            // the URL stays inside the single-quoted script string; a'b becomes a\'b. Escaping
            // quotes before backslashes would double the new backslashes.
            string url = (ida.gotoURL ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", string.Empty).Replace("\n", string.Empty);
            Application.ExternalEval("window.open('" + url + "')");
        }
    }

    void OnDetails()
    {
        // Opens a fixed page rather than one taken from ImageData.
        Application.ExternalEval("window.open('http://www.baidu.com')");
    }
}
