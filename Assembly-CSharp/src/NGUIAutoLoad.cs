/*
 * Loads the preview image of one room entry from its imageUrl when the object starts and shows it
 * with the room name. The entry is marked enabled only after a successful download. Destroying the
 * object stops the download and frees unused assets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;




/// <summary>
/// 视野展示面板 自动加载脚本
/// </summary>
public class NGUIAutoLoad : MonoBehaviour 
{
    public RoomListData data;

    private void Start()
    {
        // Without data, nothing is loaded.
        if (data != null)
        {
            StartCoroutine(Load());
        }
    }

    private IEnumerator Load()
    {
        WWW www = new WWW(data.imageUrl);
        yield return www;
        if (www.error == null)
        {
            UITexture texture = GetComponent<UITexture>();
            if (texture != null && www.texture != null)
            {
                texture.mainTexture = www.texture;
            }
            UILabel label = GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = data.roomName;
            }
            // In the "T" and "W" modes, a label under the first child sprite also gets the room
            // name, so that sprite and label must exist.
            if (Database.isTouch == "T" || Database.isTouch == "W")
            {
                UISprite s = GetComponentInChildren<UISprite>();
                UILabel wlabel = s.GetComponentInChildren<UILabel>();
                wlabel.text = data.roomName;
            }
            data.isEnable = true;
        }
        www = null;
    }
    
    private void OnDestroy()
    {
        StopAllCoroutines();
        data = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    private void OnDisable()
    {
      
    }
}
