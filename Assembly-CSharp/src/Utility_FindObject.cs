/*
 * Lookups over the scene and the polygon data: children by name, wall edge indices from wall
 * names, Model3D roots through the view camera, and holes by their lpmd5. It also has recursive
 * setters for 2D Toolkit sprites and buttons. Adhere strings of the form root@child tie these
 * together: the root part names a Model3D root, and the child part's trailing "a,b" names a wall
 * edge.
 */
using HomeTypeCore;
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Utility {

    /// <summary>
    /// Checks direct children only, and a child matches when its name contains name anywhere, so
    /// "wall" also matches "True_wall_inner_0,1".
    /// </summary>
    public static List<Transform> GetSameSubObjects(Transform t, string name) {
        List<Transform> ts = new List<Transform>();
        foreach (Transform subt in t) {
            if (subt.name.IndexOf(name) >= 0) {
                ts.Add(subt);
            }
        }
        return ts;
    }

    public static List<Transform> GetEqualSubObjects(Transform t, string name) {
        List<Transform> ts = new List<Transform>();
        foreach (Transform subt in t) {
            if (subt.name == name) {
                ts.Add(subt);
            }
        }
        return ts;
    }

    // root = "HomeRoot_1234",child = "wall_inner_0_1" => {0,1}
    public static int[] GetSegmentIndexByWallName(string name) {
        // Only the last '_' field is read, and it must hold "a,b": "True_wall_inner_0,1" gives
        // {0,1}, while a last field without a comma makes s23[1] throw.
        string[] ss = name.Split('_');
        // 截取最后的"0,1"
        string[] s23 = ss[ss.Length - 1].Split(',');
        int s0 = HomeTypeCore.Utility.ParseInt(s23[0]);
        int s1 = HomeTypeCore.Utility.ParseInt(s23[1]);
        return new int[] { s0, s1 };
    }

    /// <summary>
    /// Collects active descendants, excluding t itself, whose names contain "R_", "T_" or "men_DH".
    /// These are substring tests, so "R_" also matches a name like "FLOOR_1".
    /// </summary>
    public static List<Transform> TransformFindFull(Transform t) {
        List<Transform> findT = new List<Transform>();
        Transform[] ts = t.GetComponentsInChildren<Transform>();
        foreach (Transform tsi in ts) {
            if (tsi.GetComponents<MeshCollider>() != null) {
                if (tsi.name.IndexOf("R_") >= 0 || tsi.name.IndexOf("T_") >= 0 || tsi.name.IndexOf("men_DH") >= 0) {
                    // 排除本身的transfrom
                    if (!tsi.Equals(t)) {
                        findT.Add(tsi);
                    }
                }
            }
        }

        return findT;
    }

    /// <summary>
    /// Climbs upward from t's parent and returns the nearest ancestor whose name contains one of
    /// the same markers, or null when none does; t itself is never returned.
    /// </summary>
    public static Transform TransformFindParent(Transform t) {
        Transform tParent = null;
        for (Transform cloneT = t; cloneT.parent != null; cloneT = cloneT.parent) {
            if (cloneT.parent.GetComponents<MeshCollider>() != null) {
                if (cloneT.parent.name.IndexOf("R_") >= 0 || cloneT.parent.name.IndexOf("T_") >= 0 || cloneT.parent.name.IndexOf("men_DH") >= 0) {
                    tParent = cloneT.parent;
                    break;
                }
            }
        }

        return tParent;
    }

    // find
    public static Model3D FindModel3DWithName(List<Model3D> list, string name) {
        foreach (Model3D m in list) {
            if (m.root.name == name) {
                return m;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the model3ds of the first CameraViewController found in the scene; returns null
    /// when there is none.
    /// </summary>
    public static Model3D FindModel3DWithName(string name) {
        CameraViewController cvc = GameObject.FindObjectOfType(typeof(CameraViewController)) as CameraViewController;
        if (cvc != null) {
            return FindModel3DWithName(cvc.model3ds, name);
        }
        return null;
    }

    /// <summary>
    /// Uses the part before '@' as the Model3D root name.
    /// </summary>
    public static Model3D FindModel3DWithAdhere(string adhere) {
        string[] ss = adhere.Split('@');
        if (ss.Length == 2) {
            return FindModel3DWithName(ss[0]);
        }
        return null;
    }

    /// <summary>
    /// Searches the holes of every polygon in Database.pd and returns the first match in polygon
    /// order.
    /// </summary>
    public static HoleData FindHoleWithLpmd5(string lpmd5) {
        foreach (Polygon p in Database.pd.polygons) {
            HoleData h = FindHoleWithLpmd5(lpmd5, p.holes);
            if (h != null) {
                return h;
            }
        }
        return null;
    }

    public static HoleData FindHoleWithLpmd5(string lpmd5, List<HoleData> holes) {
        if (holes == null) { return null; }
        foreach (HoleData h in holes) {
            if (h.lpmd5 == lpmd5) {
                return h;
            }
        }
        return null;
    }

    // set
    public static void FindChildSetDimensions(Transform obj, Vector3 size) {
        tk2dSlicedSprite sprite = obj.GetComponent<tk2dSlicedSprite>();
        if (sprite != null) {
            sprite.dimensions = size;
            sprite.ForceBuild();
        }
        foreach (Transform t in obj) {
            FindChildSetDimensions(t, size);
        }
    }
    /// <summary>
    /// Same walk, pointing every tk2dButton at camera.
    /// </summary>
    public static void FindChildSetCamera(Transform obj, Camera camera) {
        tk2dButton button = obj.GetComponent<tk2dButton>();
        if (button != null) {
            button.viewCamera = camera;
        }
        foreach (Transform t in obj) {
            FindChildSetCamera(t, camera);
        }
    }
}
