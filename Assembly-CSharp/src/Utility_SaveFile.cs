/*
 * Helpers for reading and writing save data: appending XML nodes, converting positions between
 * axis conventions, splitting comma lists of wall hashes, ids and balcony index pairs, and finding
 * polygons by id or md5.
 */
using HomeTypeCore;
using System.Collections.Generic;
using System.Windows.Forms;
using UnityEngine;

public static partial class Utility {

    public static void CreateWriteSub(System.Xml.XmlElement parent, System.Xml.XmlElement node, string value) {
        node.InnerText = value;
        parent.AppendChild(node);
    }

    public static Vector3 UnityToMaxPosition(Vector3 p) {
        // Negates x and z, then swaps y and z, so (1, 2, 3) becomes (-1, -3, 2).
        p.x *= -1; p.z *= -1; float t = p.y; p.y = p.z; p.z = t;
        return p;
    }

    public static List<string> GetMd5DivideWalls(string s) {
        List<string> results = new List<string>();
        string[] ss = s.Split(',');
        // 1.md5都是string类型 2.顺序一定是pid1,pid2
        results.AddRange(ss);
        return results;
    }
    /// <summary>
    /// Any empty or non-numeric part throws from int.Parse.
    /// </summary>
    public static List<int> GetIdDivideWalls(string s) {
        List<int> results = new List<int>();
        string[] ss = s.Split(',');
        foreach (string si in ss) {
            results.Add(int.Parse(si));
        }
        return results;
    }

    public static Polygon FindPolygonById(List<Polygon> polygons, int id) {
        foreach (Polygon p in polygons) {
            if (p.id == id) {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// Logs each md5 it compares before testing it; a null list gives null.
    /// </summary>
    public static Polygon GetPolygonByMd5(List<Polygon> polygons, string md5) {
        if (polygons != null) {
            foreach (Polygon p in polygons) {
                Debug.LogError("p.md5=" + p.md5);
                if (p.md5 == md5) {
                    return p;
                }
            }
        }
        return null;
    }

    public static List<int[]> GetBalconyVsIndex(string s) {
        List<int[]> list = new List<int[]>();
        if (s != null && s != string.Empty) {
            string[] ss = s.Split(',');
            // 每个点由(2前一点后一点)组成
            for (int i = 0; i < ss.Length / 2; i++) {
                list.Add(new int[] { HomeTypeCore.Utility.ParseInt(ss[2 * i]), HomeTypeCore.Utility.ParseInt(ss[2 * i + 1]) });
            }
        }
        return list;
    }
}
