/*
 * Turns a dragged catalog icon into a scene command when it is dropped. On release, the item's
 * ImageData is read from the NGUIProductUIController on the object named by parentID. A
 * semicolon-separated key=value command is then built for the item's type and sent through a
 * SignalSends that targets OnDragDrop on the object named Manager. A drop onto an NGUI-layer
 * widget while the shared intercept flag is set sends nothing. A click opens the product popup
 * from the NGUIDescribeController on the UI root, and hovering or starting a drag closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using HomeTypeCore;

using Color = UnityEngine.Color;
using Random = UnityEngine.Random;
using LitJson;

public class NGUIDargController : UIDragDropItem 
{
	
    /// <summary>
    /// Built in Start with exactly one receiver, so every command from this item goes to OnDragDrop
    /// on Manager; the receiver is looked up only once, in Start.
    /// </summary>
    public SignalSends sendManager;
    public string parentID;

    /// <summary>
    /// Product data copied from the product controller on each release or click; OnMouseUp sends
    /// nothing while it is null.
    /// </summary>
    private ImageData ida;
    private MonoBehaviour source;

    /// <summary>
    /// Fetched in Start and again at each drag start; it may be null, so every use checks it.
    /// </summary>
    private NGUIDescribeController dc;
    private string comm = string.Empty;
    protected override void Start()
    {
        this.sendManager = new SignalSends();
        this.sendManager.receives = new ReceiverItem[1];
        this.sendManager.receives[0] = new ReceiverItem();
        this.sendManager.receives[0].receiver = GameObject.Find("Manager");
        this.sendManager.receives[0].action = "OnDragDrop";
		dc = this.transform.root.GetComponent<NGUIDescribeController>();
        base.Start();
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
		dc = this.transform.root.GetComponent<NGUIDescribeController>();
		if(dc != null){
			dc.Stop();
		}
    }
	
    /// <summary>
    /// Clears the intercept flag when the drop hit nothing or a non-NGUI layer, so only a drop onto
    /// an NGUI-layer widget can keep an earlier true value and cancel the placement.
    /// </summary>
    protected override void OnDragDropRelease(GameObject surface)
    {
        if (surface == null)
        {
            Database.nguiEventIntercept = false;
        }
        else
        {
            string stupLayer = LayerMask.LayerToName(surface.gameObject.layer);
            if (stupLayer.IndexOf("NGUI") < 0)
            {
                Database.nguiEventIntercept = false;
            }
        }
        Debug.LogError(Database.nguiEventIntercept);

        if (!Database.nguiEventIntercept)
        {
			
            Database.userInfo.isSaved = false;

			source = GameObject.Find(parentID).GetComponent<NGUIProductUIController>();
			ida = (source as NGUIProductUIController).ida;

			Debug.LogError("@@@"+(surface!=null));
			
            // A scene surface gets the type-specific command; a drop onto nothing only acts for
            // sky backgrounds, which switch the cubemap.
            if (surface != null && this.sendManager != null && !string.IsNullOrEmpty(this.parentID) && LayerMask.LayerToName(surface.layer).IndexOf("NGUI") == -1)
            {
                this.OnMouseUp();
			}
			else if( surface == null 
				 && (ida as ImageData).type == ImageDataType.BackgroundSkin )
            {
				string skycommand = PutBackgroundSkin();
				if( skycommand != string.Empty 
		          && this.sendManager != null)
		        {
					this.sendManager.SendSigna(source, skycommand);
		        }
			}
        }

        // The dragged object is destroyed on every path, whether or not a command was sent.
        NGUITools.Destroy(this.gameObject);
    }
    private void OnMouseUp()
    {
        if (this.ida == null)
        {
            return;
        }
        comm = string.Empty;
        // In the single-object view every item is treated as a material for the selected object,
        // whatever its type.
        if (Database.state.curViewMode == ViewModeName.AloneView)
        {
            comm = PutMaterial();
        }
        else
        {
            // Types without a case here, such as BackgroundSkin, leave comm empty, so nothing is
            // sent.
            switch (this.ida.type)
            {
                case ImageDataType.OldModel:
                    comm = PutModelObject();
                    break;
				case ImageDataType.FixedModel:
					comm = PutFixedMaterial();
                    break;
				case ImageDataType.GroupModel:
					comm = PutGroupModels();
                    break;
                case ImageDataType.Window:
                    comm = PutWindow();
                    break;
                case ImageDataType.Door:
                    comm = PutDoor();
                    break;
                case ImageDataType.SkyWindow:
                    comm = PutSkyWindow();
                    break;
            }
        }
        Debug.LogError(Database.state.busy);
        Debug.LogError(comm);
        Debug.LogError(this.sendManager.receives[0].receiver);

        if (comm != string.Empty
            && this.sendManager != null)
        {
            this.sendManager.SendSigna(source, comm);
        }
    }
    private string PutModelObject()
    {
        string id = string.Empty;
        if (this.ida.modelURL.IndexOf("http://") >= 0)
        {
            id = "command=LoadObject;" 
                + "mid=" + this.ida.modelId + ";"
                + "productId=" + this.ida.productId + ";"
                + "url=" + this.ida.modelURL + ";"
                + "createTime=" + this.ida.createTime + ";"
                + "title=" + this.ida.title + ";" 
				+ "update=" + this.ida.update + ";"
				+ "posFlag=" + this.ida.posFlag + ";"
				+ "type=" + this.ida.type + ";"
				+ "modelFlag=" + this.ida.modelFlag;
			if(Database.selectedObjects.Count>0 
				&& Input.GetKey(KeyCode.T)){
				id+=";replace=true";
			}
        }
        else
        {
            id = "command=LoadObject;" 
                + "mid=" + this.ida.modelId + ";"
                + "productId=" + this.ida.productId + ";"
                + "url=" + this.ida.modelURL + ";"
                + "createTime=" + this.ida.createTime + ";"
                + "title=" + this.ida.title + ";" 
				+ "posFlag=" + this.ida.posFlag + ";"
				+ "type=" + this.ida.type + ";"
				+ "modelFlag=" + this.ida.modelFlag;
        }
        return id;
    }
    private string PutMaterial()
    {
        string id = string.Empty;
        if (this.ida.modelURL.IndexOf("http://") >= 0)
        {
            string matUrlName = Database.selectedObjects[0].matList[0].name;
            id = "command=ReplaceMaterial;" + "maturl=" + this.ida.modelURL + ";" + "maturlName=" + matUrlName + ";";

        }
        return id;
    }
	private string PutFixedMaterial()
    {
        string id = string.Empty;
		id = "command=ReplaceFixedMaterial;" 
						+ "maturl=" + this.ida.matURL + ";" 
						+ "mid=" + this.ida.modelId;
        return id;
    }
	
	/// <summary>
	/// A non-empty groupString is sent at once as BatchLoad; otherwise the tile fetches the group from
	/// groupUrl (this dragged icon is destroyed on release) and it is sent later, so this returns
	/// empty and OnMouseUp sends nothing now.
	/// </summary>
	private string PutGroupModels()
	{
		if( ida != null
		    && ida.groupString != null && ida.groupString != string.Empty
			){
			return "command=BatchLoad;" + ida.groupString;
		}else if( ida.groupUrl != null){
			source.StartCoroutine(LoadGroupUrl(ida.groupUrl));
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Windows and doors share one command; only the type field tells them apart.
	/// </summary>
	private string PutWindow(){
		return PutDoor();
    }
	
	/// <summary>
	/// size packs width, height and rise: 900, 2100 and 0 give size=900,2100,0. animType and
	/// objLayer are the same for every door and window.
	/// </summary>
	private string PutDoor(){
		string id = string.Empty;
		id = "command=PutDoor;" 
                + "url=" + this.ida.modelURL + ";"
                + "createTime=" + this.ida.createTime + ";"
                + "mid=" + this.ida.modelId + ";"
                + "size=" + this.ida.modelWidth+","
							+ this.ida.modelHeight+","
							+ this.ida.modelRise;
        
		id += ";animType=" + FurnitureAnimType.Public.ToString()
				+ ";objLayer=" + LayerName.CasementWindow.ToString();
		id += ";dirction=" + this.ida.dirction.ToString();
		id += ";holeType=" + this.ida.holeType.ToString();
		id += ";iconMatResource=" + this.ida.iconMatResource;
        
		id += ";type=" + this.ida.type
				+ ";centerPosition=" + this.ida.centerPosition;
		return id;
	}
	
	/// <summary>
	/// Sends the downloaded text as the BatchLoad payload with this item as source; a failed
	/// download sends nothing.
	/// </summary>
	private IEnumerator LoadGroupUrl(string url)
	{
		WWW www = new WWW(Utility.ResolveURL(url, Database.platformType));
		yield return www;
		if(www.error == null 
		   && this.sendManager != null)
		{
			this.sendManager.SendSigna(this, "command=BatchLoad;" + www.text);
		}
		www = null;
	}
	
    private void OnPress()
    {
    }
    /// <summary>
    /// Refreshes ida from the product controller, then runs the popup's delayed Open as a coroutine
    /// on this item.
    /// </summary>
    private void OnClick()
    {
        this.source = GameObject.Find(parentID).GetComponent<NGUIProductUIController>();
        this.ida = (this.source as NGUIProductUIController).ida;

        if (this.dc != null && this.ida!=null)
        {
            StartCoroutine(this.dc.Open(this.ida, this.transform.position));
        }
    }
    /// <summary>
    /// Entering and leaving both stop the popup, since isOver is not checked.
    /// </summary>
    private void OnHover(bool isOver)
    {
        if (this.dc != null)
        {
            dc.Stop();
        }
    }
    private string PutBackgroundSkin(){
        string id = "command=ChangeCubemap;mid=" + this.ida.productId 
            + ";url=" + this.ida.modelURL;

        return id;
    }
    /// <summary>
    /// Same shape as PutDoor, without direction, icon material or center position.
    /// </summary>
    private string PutSkyWindow()
    {
        string id = string.Empty;
        
        id = "command=PutSkyWindow;" 
            + "url=" + this.ida.modelURL + ";"
            + "createTime=" + this.ida.createTime + ";"
            + "mid=" + this.ida.modelId + ";"
            + "size=" + this.ida.modelWidth+","
            + this.ida.modelHeight+","
            + this.ida.modelRise;
        
        id += ";animType=" + FurnitureAnimType.Public
            + ";objLayer=" + LayerName.CasementWindow;
        
        id += ";type=" + this.ida.type;
        id += ";holeType=" + this.ida.holeType;

        return id;
    }
}
