/*
 * Swaps materials on scene objects by downloading an asset bundle for each one in turn.
 * StartReplace copies the keys and values of replaceMatsMid into matching lists. Each LoadMaterial
 * coroutine starts the next one when it finishes, so only one download runs at a time. The
 * dictionary is cleared once every entry has been handled, whether it succeeded or not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class HomeMaterialModifer : MonoBehaviour
{
    public Dictionary<GameObject, string> replaceMats;
    /// <summary>
    /// Each value list holds the bundle URL at [0] and the material id written to fma.pid at [1].
    /// </summary>
    public Dictionary<GameObject, List<string>> replaceMatsMid;
    private List<GameObject> gameobjs;
    private List<string> murls;
    private List<List<string>> murlsAndMid;
    private int cur, length;

    void Awake()
    {
        replaceMats = new Dictionary<GameObject, string>();
        replaceMatsMid = new Dictionary<GameObject, List<string>>();
    }

    public void StartReplace()
    {
        // With no entries nothing starts, and the dictionary is left as it was.
        if (replaceMatsMid.Count > 0)
        {
            gameobjs = new List<GameObject>();
            murls = new List<string>();
            murlsAndMid = new List<List<string>>();

            // Keys and Values of one dictionary enumerate in the same order, so gameobjs[i] lines
            // up with murlsAndMid[i].
            gameobjs.AddRange(replaceMatsMid.Keys);
            murlsAndMid.AddRange(replaceMatsMid.Values);

            length = replaceMatsMid.Count;
            cur = 0;
            StartLoad(cur);
        }
    }

    private void StartLoad(int index)
    {
        if (index < length)
        {
            StartCoroutine(LoadMaterial());
        }
        else
        {
            replaceMatsMid.Clear();
        }
    }

    private IEnumerator LoadMaterial()
    {
        WWW www = new WWW(Utility.ResolveURL(murlsAndMid[cur][0], Database.platformType));
        yield return www;
        AssetBundle bundle = null;
        // Responses whose URL contains ".ec" are decrypted with CryptoHelp.DecryptFile before the
        // bundle is built from memory.
        if (www.error == null && www.url.IndexOf(".ec") >= 0)
        {
            byte[] result = CryptoHelp.DecryptFile(www.bytes);
            AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(result);
            yield return request;
            try
            {
                bundle = request.assetBundle;
            }
            catch
            {
                Debug.LogError("Error");
            }
        }
        else if (www.error == null)
        {
            bundle = www.assetBundle;
        }
        if (bundle != null)
        {
            Material mat = Instantiate(bundle.mainAsset) as Material;
            if (mat != null && gameobjs[cur] != null)
            {
                gameobjs[cur].GetComponent<MeshRenderer>().material = mat;
                gameobjs[cur].GetComponent<Model3DController>().fma.pid = murlsAndMid[cur][1];
            }
            // Unload(false) frees the bundle but keeps the instantiated material alive.
            bundle.Unload(false);
        }
        www.Dispose();
        www = null;
        // The chain advances even after a failed download, so one bad URL does not stop the
        // remaining entries.
        cur++;
        StartLoad(cur);
    }

    /// <summary>
    /// Returns the first entry that is neither null nor empty, or string.Empty when there is none
    /// or the list is null.
    /// </summary>
    public string GetMatString(List<string> mats)
    {
        string res = string.Empty;
        if (mats != null)
        {
            foreach (var item in mats)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    res = item;
                    break;
                }
            }
        }
        return res;
    }
}
