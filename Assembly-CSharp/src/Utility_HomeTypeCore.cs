/*
 * 全局 Utility 的补充部分. Game files call these helpers on the global Utility, which wins over
 * HomeTypeCore.Utility for an unqualified name; the shared ones forward to HomeTypeCore.Utility so
 * both spellings parse and format alike. The rest are the game-side helpers the loaders, the XML
 * reader and the tiling menus use: bool/rect/colour parsing, config values, tile layout, Y
 * rotation, material and lightmap lookups and the spawn place in front of the camera.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;

public static partial class Utility
{
    #region 转发到 HomeTypeCore.Utility

    public static float ParseFloat(string s)
    {
        return HomeTypeCore.Utility.ParseFloat(s);
    }

    public static int ParseInt(string s)
    {
        return HomeTypeCore.Utility.ParseInt(s);
    }

    public static T ParseVector<T>(string s)
    {
        return HomeTypeCore.Utility.ParseVector<T>(s);
    }

    public static Quaternion ParseRotation(string s)
    {
        return HomeTypeCore.Utility.ParseRotation(s);
    }

    public static string Vector3ToString(Vector3 v, string format)
    {
        return HomeTypeCore.Utility.Vector3ToString(v, format);
    }

    public static string GetToString(Vector3 v, string format)
    {
        return HomeTypeCore.Utility.GetToString(v, format);
    }

    public static string GetToString(Quaternion q, string format)
    {
        return HomeTypeCore.Utility.GetToString(q, format);
    }

    public static Dictionary<string, List<string>> ParseKeyValueRegex(string s)
    {
        return HomeTypeCore.Utility.ParseKeyValueRegex(s);
    }

    public static GameObject FindWithID(int id)
    {
        return HomeTypeCore.Utility.FindWithID(id);
    }

    public static GameObject FindWithID(string id)
    {
        return HomeTypeCore.Utility.FindWithID(id);
    }

    public static Transform TransformFind(Transform parent, string name)
    {
        return HomeTypeCore.Utility.TransformFind(parent, name);
    }

    public static string MD5Encrypt(string s)
    {
        return HomeTypeCore.Utility.MD5Encrypt(s);
    }

    public static byte[] GetXMLByte(XmlDocument doc)
    {
        return HomeTypeCore.Utility.GetXMLByte(doc);
    }

    public static Color RandomColor()
    {
        return HomeTypeCore.Utility.RandomColor();
    }

    public static Vector3[] GetBoundsVertices(Bounds bounds)
    {
        return HomeTypeCore.Utility.GetBoundsVertices(bounds);
    }

    public static Vector3[] MatrixVertices(Vector3[] vs, Matrix4x4 mat)
    {
        return HomeTypeCore.Utility.MatrixVertices(vs, mat);
    }

    public static Vector3 MovePointAlongDir(Vector3 p, Vector3 dir, float distance)
    {
        return HomeTypeCore.Utility.MovePointAlongDir(p, dir, distance);
    }

    /// <summary>
    /// 给每个材质设置同一个cubemap
    /// </summary>
    public static void SetCubemap(Cubemap cubemap, string channel, List<Material> mats)
    {
        if (mats == null)
        {
            return;
        }
        foreach (Material m in mats)
        {
            if (m != null)
            {
                HomeTypeCore.Utility.SetCubemap(cubemap, channel, m);
            }
        }
    }

    #endregion

    #region 解析与格式化

    /// <summary>
    /// "True"/"true"/"1" are true; everything else, empty text included, is false.
    /// </summary>
    public static bool ParseBool(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return false;
        }
        s = s.Trim();
        bool b;
        if (bool.TryParse(s, out b))
        {
            return b;
        }
        return s == "1";
    }

    /// <summary>
    /// RectToString 的逆操作: "x,y,w,h".
    /// </summary>
    public static Rect ParseRect(string s)
    {
        float[] f = ParseFloats(s);
        if (f.Length < 4)
        {
            return new Rect();
        }
        return new Rect(f[0], f[1], f[2], f[3]);
    }

    /// <summary>
    /// "r,g,b,a" with the given number format.
    /// </summary>
    public static string ColorToString(Color c, string format)
    {
        return c.r.ToString(format) + "," + c.g.ToString(format) + "," + c.b.ToString(format) + "," + c.a.ToString(format);
    }

    /// <summary>
    /// ColorToString 的逆操作; also reads "RGBA(r, g, b, a)" and "r,g,b" (alpha 1).
    /// </summary>
    public static Color ParseColor(string s)
    {
        float[] f = ParseFloats(s);
        if (f.Length < 3)
        {
            return Color.white;
        }
        return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
    }

    static float[] ParseFloats(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return new float[0];
        }
        s = s.Replace("RGBA", string.Empty).Replace("(", string.Empty).Replace(")", string.Empty);
        string[] parts = s.Split(',');
        float[] result = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]);
        }
        return result;
    }

    /// <summary>
    /// 配置值转换: string, int, float or string[] (split on ','). Empty text gives the type's
    /// default (0, 0f, null), and an empty string for string.
    /// </summary>
    public static object ParseStringValue(string value, Type type)
    {
        if (type == typeof(string))
        {
            return value == null ? string.Empty : value;
        }
        if (string.IsNullOrEmpty(value))
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (type == typeof(int))
        {
            return ParseInt(value);
        }
        if (type == typeof(float))
        {
            return ParseFloat(value);
        }
        if (type == typeof(bool))
        {
            return ParseBool(value);
        }
        if (type == typeof(string[]))
        {
            return value.Split(',');
        }
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 名字中的数字部分, e.g. "Door_X_N90" gives "90"; "0" when there is none.
    /// </summary>
    public static string GetNumber(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return "0";
        }
        Match m = Regex.Match(name, @"\d+(\.\d+)?");
        return m.Success ? m.Value : "0";
    }

    /// <summary>
    /// 单个键值: {key: [value]}, the form ParseKeyValueRegex gives for "key=value".
    /// </summary>
    public static Dictionary<string, List<string>> ParseKeyValueList(string key, string value)
    {
        Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
        result.Add(key, new List<string>() { value });
        return result;
    }

    #endregion

    #region 平铺与旋转

    /// <summary>
    /// 按地面轮廓平铺: the floor's XZ bounding box is filled with tiles of the unit's size, as
    /// many as fit rounded to the nearest count (at least one per axis) and each stretched by scale
    /// to close the gap. Returns the tile centres at height y.
    /// </summary>
    public static Vector3[] CalculateTiling(List<Vector3> floor, Bounds unit, float y, out Vector3 scale)
    {
        Vector3 min = MinVector(floor);
        Vector3 max = MaxVector(floor);
        return CalculateTiling(min.x, max.x - min.x, min.z, max.z - min.z, unit, y, out scale);
    }

    /// <summary>
    /// 按区域包围盒平铺 (ceiling tiles): the same over the area's XZ extent.
    /// </summary>
    public static Vector3[] CalculateTiling(Bounds area, Bounds unit, float y, out Vector3 scale)
    {
        return CalculateTiling(area.min.x, area.size.x, area.min.z, area.size.z, unit, y, out scale);
    }

    static Vector3[] CalculateTiling(float minX, float lenX, float minZ, float lenZ, Bounds unit, float y, out Vector3 scale)
    {
        float sx, sz;
        int nx = GetTilingNumber(lenX, unit.size.x, out sx);
        int nz = GetTilingNumber(lenZ, unit.size.z, out sz);
        scale = new Vector3(sx, 1f, sz);
        float[] xs = GetAveragePosistion(minX, unit.size.x * sx, nx);
        float[] zs = GetAveragePosistion(minZ, unit.size.z * sz, nz);
        Vector3[] positions = new Vector3[nx * nz];
        for (int i = 0; i < nx; i++)
        {
            for (int j = 0; j < nz; j++)
            {
                positions[i * nz + j] = new Vector3(xs[i], y, zs[j]);
            }
        }
        return positions;
    }

    /// <summary>
    /// GetOptimalNumber with a floor of one tile: a gap shorter than half a tile still gets one,
    /// shrunk to fit. A unit without size is not scaled.
    /// </summary>
    static int GetTilingNumber(float len, float ele, out float scale)
    {
        if (ele <= 0f)
        {
            scale = 1f;
            return 1;
        }
        int num = GetOptimalNumber(len, ele, out scale);
        if (num < 1)
        {
            num = 1;
            scale = len / ele;
        }
        return num;
    }

    /// <summary>
    /// 绕Y轴旋转: each point turned by deg about the vertical axis through centre.
    /// </summary>
    public static List<Vector3> RotateVSByY(Vector3[] vs, float deg, Vector3 centre)
    {
        List<Vector3> result = new List<Vector3>();
        if (vs == null)
        {
            return result;
        }
        Quaternion q = Quaternion.AngleAxis(deg, Vector3.up);
        foreach (Vector3 v in vs)
        {
            result.Add(q * (v - centre) + centre);
        }
        return result;
    }

    #endregion

    #region 场景

    /// <summary>
    /// 模型的所有材质，按材质名. Only renderers named in subs are read (all of them when subs is
    /// null or empty); the first material of a name wins.
    /// </summary>
    public static Dictionary<string, Material> GetAllMaterials(GameObject obj, List<string> subs)
    {
        Dictionary<string, Material> result = new Dictionary<string, Material>();
        if (obj == null)
        {
            return result;
        }
        foreach (Renderer r in obj.GetComponentsInChildren<Renderer>(true))
        {
            if (subs != null && subs.Count > 0 && !subs.Contains(r.name))
            {
                continue;
            }
            foreach (Material m in r.sharedMaterials)
            {
                if (m != null && !result.ContainsKey(m.name))
                {
                    result.Add(m.name, m);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 下一个空闲的lightmap位置
    /// </summary>
    public static int GetCurrentLightmapIndex()
    {
        LightmapData[] maps = LightmapSettings.lightmaps;
        return maps == null ? 0 : maps.Length;
    }

    /// <summary>
    /// 物体刷新点: a ray from the centre of the camera's view onto the given layer. On a hit the
    /// object stands at the hit point, turned to face away from the surface it hit (its normal on
    /// the floor plane); without a hit it goes where the ray meets the ground (y = 0), or 3 units in
    /// front of the camera.
    /// </summary>
    public static void GetSpawnPlace(Camera camera, int layer, out Vector3 position, out Quaternion rotation)
    {
        position = Vector3.zero;
        rotation = Quaternion.identity;
        if (camera == null)
        {
            return;
        }
        Ray ray = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
        RaycastHit hit;
        int mask = layer >= 0 ? 1 << layer : ~0;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
        {
            position = hit.point;
            Vector3 n = hit.normal;
            n.y = 0;
            if (n.sqrMagnitude > 0.0001f)
            {
                rotation = Quaternion.LookRotation(n.normalized, Vector3.up);
            }
            return;
        }
        if (ray.direction.y < -0.0001f)
        {
            float t = -ray.origin.y / ray.direction.y;
            position = ray.origin + ray.direction * t;
        }
        else
        {
            position = ray.origin + ray.direction * 3f;
        }
    }

    #endregion
}
