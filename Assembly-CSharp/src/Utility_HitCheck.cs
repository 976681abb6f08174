/*
 * Screen-point ray casts from the current or a given camera, plus scene queries and path builders
 * that depend on the running platform. Every HitCheck variant keeps a hit only when its collider
 * is a MeshCollider. Hits on any other collider type, and misses, come back as an empty
 * RaycastHit, so callers test hit.collider for null. The remaining helpers collect named objects
 * by layer, build file or URL paths that differ between the Windows player and editor and other
 * platforms, and convert rotations and float lists to and from comma-separated text.
 */
using UnityEngine;
using System.Collections.Generic;

// c# 文件相互访问，相同命名空间即可
public static partial class Utility {

    // 不忽略手指的检测
    public static RaycastHit HitCheck(HomeTypeCore.InputFilter input) {
        // Only the filtered input's mouse position is used, with the default layer set.
        return HitCheck(input.mousePosition);
    }
    
    // not layer
    public static RaycastHit HitCheck(Vector3 mousePosition) {
        Ray ray = Database.state.GetCurrentCamera().ScreenPointToRay(mousePosition);
        RaycastHit hit;
        // The default mask covers the MavicCore and CeilingCore layers; Database.selectAnimable
        // adds AnimableBundle.
        int mask = 1 << UnityEngine.LayerMask.NameToLayer(HomeTypeCore.LayerName.MavicCore.ToString())
                    | 1 << UnityEngine.LayerMask.NameToLayer(HomeTypeCore.LayerName.CeilingCore.ToString());
        if (Database.selectAnimable) {
            mask = 1 << UnityEngine.LayerMask.NameToLayer(HomeTypeCore.LayerName.MavicCore.ToString())
                    | 1 << UnityEngine.LayerMask.NameToLayer(HomeTypeCore.LayerName.CeilingCore.ToString())
                    | 1 << UnityEngine.LayerMask.NameToLayer(HomeTypeCore.LayerName.AnimableBundle.ToString());
        }


        // A non-MeshCollider hit is reset to default, and a miss already leaves hit at its
        // default, so both look the same to the caller.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask) && !(hit.collider as MeshCollider)) {
            hit = new RaycastHit();
        }

        return hit;
    }

    public static RaycastHit HitCheck(HomeTypeCore.InputFilter input, int layer) {
        return HitCheck(input.mousePosition, layer);
    }
    
    // layer
    public static RaycastHit HitCheck(Vector3 mousePosition, int layer) {
        Debug.LogError(Database.state.GetCurrentCamera());
        Ray ray = Database.state.GetCurrentCamera().ScreenPointToRay(mousePosition);
        RaycastHit hit;
        // layer goes straight into Raycast as the mask, so callers must pass a bit mask such as 1
        // << index, not a layer index.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layer) && !(hit.collider as MeshCollider)) {
            hit = new RaycastHit();
        }
        return hit;
    }

    public static RaycastHit HitCheck(Vector3 mousePosition, Camera camera, int layer) {
        Ray ray = camera.ScreenPointToRay(mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layer) && !(hit.collider as MeshCollider)) {
            hit = new RaycastHit();
        }
        return hit;
    }

    public static string GetSameFolderPath(string path) {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer) {
            return "file://" + Application.dataPath + "/../Browser/" + path;
        } else {
            return Application.dataPath + "/" + path;
        }
    }

    /// <summary>
    /// Returns the names of objects that carry ObjectData with a set lp, FurnitureCenter layer
    /// first and then AnimableBundle.
    /// </summary>
    public static List<string> GetMd5List() {
        List<string> results = new List<string>();

        int layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.FurnitureCenter.ToString());
        object[] items = GetSceneAllObjects(typeof(GameObject), layer);
        foreach (GameObject o in items) {
            ObjectData od = o.GetComponent<ObjectData>();
            if (od != null && od.lp != null) {
                Debug.LogError("===" + o);
                results.Add(o.name);
            }
        }

        layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.AnimableBundle.ToString());
        items = GetSceneAllObjects(typeof(GameObject), layer);
        foreach (GameObject o in items) {
            ObjectData od = o.GetComponent<ObjectData>();
            if (od != null && od.lp != null) {
                results.Add(o.name);
            }
        }

        return results;
    }

    // 参考引擎定义的Layer范围 [0 - 32]
    public static object[] GetSceneAllObjects(System.Type type, int layer) {
        // FindObjectsOfType returns only active objects. A layer outside 0..32, such as the -1
        // that LayerMask.NameToLayer gives for an unknown name, returns every object of the type
        // unfiltered; when filtering runs, only GameObjects survive.
        List<Object> ds = new List<Object>();
        object[] o = GameObject.FindObjectsOfType(type);
        if (layer >= 0 && layer <= 32) {
            foreach (object os in o) {
                GameObject go = os as GameObject;
                if (go != null && go.layer == layer) {
                    ds.Add(go);
                }
            }
            return ds.ToArray();
        }
        return o;
    }

    public static string GetPath(string path) {
        if (path.IndexOf("http://") >= 0 || path.IndexOf("file://") >= 0) {
            return path;
        }
        if (Application.platform == RuntimePlatform.WindowsPlayer) {
            return "file://" + path;
        } else if (Application.platform == RuntimePlatform.WindowsEditor) {
            return "file://" + path;
        } else {
            return GetSameFolderPath("../AssetBundles/" + path);
        }
    }

    /// <summary>
    /// Each entry is split into keyword lists by HomeTypeCore and turned into MaterialParams with
    /// the attribute names from Database.matAttributeNames.
    /// </summary>
    public static List<HomeTypeCore.MaterialParams> ParseMaterialParam(List<string> list) {
        List<HomeTypeCore.MaterialParams> results = new List<HomeTypeCore.MaterialParams>();
        foreach (string s in list) {
            // 按关键字分离 Layer,url@30%,0.8,0.7,30,cb@30
            Dictionary<string, List<string>> dic = HomeTypeCore.Utility.ParseKeyValueRegex(s);
            results.Add(new HomeTypeCore.MaterialParams(dic, Database.matAttributeNames));
        }
        return results;
    }

    // Quaternion.eulerAngles:不能再xyz轴上单独解析
    public static string QuaternionToString(Quaternion q, string floatPrecision) {
        // Writes Euler angles in degrees, not quaternion components; the md5 helpers use
        // QuaternionToComponentString instead.
        Vector3 e = q.eulerAngles;
        // xyz合并获取
        return HomeTypeCore.Utility.Vector3ToString(e, floatPrecision);
    }

    /// <summary>
    /// Components are written in x, y, z, w order.
    /// </summary>
    public static string QuaternionToComponentString(Quaternion q, string floatPrecision) {
        string s = q.x.ToString(floatPrecision) + "," + q.y.ToString(floatPrecision) + "," + q.z.ToString(floatPrecision) + "," + q.w.ToString(floatPrecision);
        return s;
    }

    public static string FloatArrToString(List<float> arr, string floatPrecision) {
        List<string> list = new List<string>();
        foreach (float value in arr) {
            list.Add(value.ToString(floatPrecision, System.Globalization.CultureInfo.InvariantCulture));
        }
        return string.Join(",", list.ToArray());
    }

    /// <summary>
    /// Inverse of FloatArrToString; an empty string or any non-numeric part throws from
    /// float.Parse.
    /// </summary>
    public static List<float> StringToFloatArr(string s) {
        List<float> vs = new List<float>();
        string[] ss = s.Split(',');
        foreach (string component in ss) {
            vs.Add(float.Parse(component, System.Globalization.CultureInfo.InvariantCulture));
        }
        return vs;
    }
}
