/*
 * Replaces the scene skybox with a material loaded from an encrypted asset bundle. CHANGECUBEMAP
 * parses its message payload into LoadParams and starts Load with the url. Load downloads the
 * file, decrypts it with CryptoHelp, builds a bundle in memory and assigns the main asset to
 * RenderSettings.skybox when that asset is a Material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Diy3DPlugIn.SignalMessage;
using HomeTypeCore;
using UnityEngine;
/// <summary>
/// 修改最终全景图
/// </summary>
public class ModifyCubemap : MonoBehaviour
{
    public SignalSends signalSend;

    public ModifyCubemap()
    {
    }

    public void CHANGECUBEMAP(object obj)
    {
        LoadParams lp = LoadParams.Parse(obj as Dictionary<string, List<String>>, Vector3.zero, Quaternion.identity, Vector3.one);
        StartCoroutine(Load(lp.url));
    }

    IEnumerator Load(String url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            // A download error is logged and nothing changes.
            Debug.LogError(www.error);
            www.Dispose();
            yield break;
        }

        AssetBundle bundle = null;
        byte[] result = CryptoHelp.DecryptFile(www.bytes);
        www.Dispose();

        AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(result);
        yield return request;

        bundle = request.assetBundle;
        // Unload(false) frees the bundle but keeps the assigned material alive. If the main asset
        // is not a Material, Unload(true) frees everything it loaded and the skybox stays
        // unchanged.
        if (bundle != null && bundle.mainAsset != null && bundle.mainAsset as Material)
        {
            RenderSettings.skybox = bundle.mainAsset as Material;

            bundle.Unload(false);
            Resources.UnloadUnusedAssets();
        }
        else if (bundle != null)
        {
            bundle.Unload(true);
        }
        www = null;
    }

    IEnumerator Load_EC(String url)
    {
        WWW www = new WWW(url);
        yield return www;
    }
}
