/*
 * Checks and repairs a layout XmlDocument so that subObjects point at existing polygon elements.
 * Each adhere text has the form HomeRoot_<id>@<face>, and its part before @, without HomeRoot_,
 * must equal some polygon's rootId. IsIdMatch fills the static polyIds and objadhereIds lists,
 * which DeleteNoMatchContent and ForcedAssociationNoMatchContent then read. So IsIdMatch has to
 * run on the same document first; until its first call polyIds is null. Adhere texts containing
 * terrain are left out of the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using UnityEngine;
using HomeTypeCore;
using Random = UnityEngine.Random;
using LitJson;
public class NGUIDocManager
{
    /// <summary>
    /// Distinct, non-empty rootId values of polygon elements from the last IsIdMatch call.
    /// </summary>
    private static List<string> polyIds;
    /// <summary>
    /// Distinct ids taken from adhere texts in the last IsIdMatch call.
    /// </summary>
    private static List<string> objadhereIds;

    /// <summary>
    /// Returns false at once on the first subObject with an empty or missing adhere, leaving both
    /// lists partly filled. Otherwise it is true only if some polygon has a rootId and every adhere
    /// id is among them. Example: polygons 1 and 2 with adhere HomeRoot_1@Face_Outer and
    /// HomeRoot_3@Face_Full give false, because 3 is missing.
    /// </summary>
    public static bool IsIdMatch(XmlDocument doc)
    {
        bool match = true;

        polyIds = new List<string>();
        objadhereIds = new List<string>();
        XmlNodeList polyNodes = doc.GetElementsByTagName("polygon");
        if (polyNodes != null)
        {
            foreach (XmlElement xe in polyNodes)
            {
                string rootId = xe.GetAttribute("rootId");
                if (!polyIds.Contains(rootId) && !string.IsNullOrEmpty(rootId))
                {
                    polyIds.Add(rootId);
                }
            }
        }

        XmlNodeList contaNodes = doc.GetElementsByTagName("container");
        if (contaNodes != null)
        {
            foreach (XmlElement xe in contaNodes)
            {
                XmlNodeList subObjNodes = xe.GetElementsByTagName("subObject");
                foreach (XmlElement xeSub in subObjNodes)
                {
                    string adhere = xeSub.SelectSingleNode("adhere") != null ? xeSub.SelectSingleNode("adhere").InnerText : string.Empty; //HomeRoot_1@Face_Outer
                    if (adhere.IndexOf("terrain") >= 0)//地形
                    {
                        continue;
                    }
                    else
                    {
                        adhere = adhere.Trim();
                        if (!string.IsNullOrEmpty(adhere))
                        {
                            string[] aps = adhere.Split(new[] { '@' });
                            string id = aps[0].Replace("HomeRoot_", string.Empty);//去除HomeRoot_字符串 保留出id值
                            if (!objadhereIds.Contains(id) && !string.IsNullOrEmpty(id))
                            {
                                objadhereIds.Add(id);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
        }
        if (polyIds.Count > 0)
        {
            foreach (string r in objadhereIds)
            {
                if (!polyIds.Contains(r))
                {
                    match = false;
                    break;
                }
            }
        }
        else
        {
            match = false;
        }
        return match;
    }
    /// <summary>
    /// Removes every subObject whose adhere id is not in polyIds, then the container if no
    /// subObject is left. An empty adhere yields an empty id, which polyIds never holds, so such a
    /// subObject is removed too.
    /// </summary>
    public static void DeleteNoMatchContent(XmlDocument doc)
    {
        XmlNodeList contaNodes = doc.GetElementsByTagName("container");
        if (contaNodes != null)
        {
            foreach (XmlElement xe in contaNodes.Cast<XmlElement>().ToList())
            {
                XmlNodeList subObjNodes = xe.GetElementsByTagName("subObject");
                foreach (XmlElement xeSub in subObjNodes.Cast<XmlElement>().ToList())
                {
                    string adhere = xeSub.SelectSingleNode("adhere") != null ? xeSub.SelectSingleNode("adhere").InnerText : string.Empty; //HomeRoot_1@Face_Outer
                    if (adhere.IndexOf("terrain") >= 0)
                    {
                        continue;
                    }

                    string[] aps = adhere.Split(new[] { '@' });
                    string id = aps[0].Replace("HomeRoot_", string.Empty);//去除HomeRoot_字符串 保留出id值

                    if (!polyIds.Contains(id))
                    {
                        xeSub.ParentNode.RemoveChild(xeSub);
                    }
                }
                if (xe.GetElementsByTagName("subObject").Count == 0)
                {
                    xe.ParentNode.RemoveChild(xe);
                }
            }
        }
    }
    public static void ForcedAssociationNoMatchContent(XmlDocument doc)
    {
        XmlNodeList contaNodes = doc.GetElementsByTagName("container");
        if (contaNodes != null)
        {
            foreach (XmlElement xe in contaNodes)
            {
                XmlNodeList subObjNodes = xe.GetElementsByTagName("subObject");
                foreach (XmlElement xeSub in subObjNodes)
                {
                    if (xeSub.SelectSingleNode("adhere") != null)
                    {
                        string adhere = xeSub.SelectSingleNode("adhere").InnerText;
                        if (adhere.IndexOf("terrain") >= 0)
                        {
                            continue;
                        }
                        if (!string.IsNullOrEmpty(adhere))
                        {
                            string[] aps = adhere.Split(new[] { '@' });
                            string id = aps[0].Replace("HomeRoot_", string.Empty);//去除HomeRoot_字符串 保留出id值
                            if (!polyIds.Contains(id) && polyIds.Count > 0)
                            {
                                aps[0] = aps[0].Replace(id, polyIds[0]);
                                xeSub.SelectSingleNode("adhere").InnerText = string.Join("@", aps);
                            }
                        }
                        else if (polyIds.Count > 0)
                        {
                            xeSub.SelectSingleNode("adhere").InnerText = "HomeRoot_" + polyIds[0] + "@Face_Full";
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Gives each polygon that has vertices and a rootId parsing to 0 a new id from
    /// Utility.CreateRandomID and writes it back. Polygons without vertices keep their rootId, and
    /// the same ks list is passed by ref to every call in one pass.
    /// </summary>
    public static void ForcedCompatible(XmlDocument doc)
    {
        List<int> ks = new List<int>();

        XmlNodeList polyNodes = doc.GetElementsByTagName("polygon");

        foreach (XmlElement xe in polyNodes)
        {
            List<Vector3> vs = Utility.GetVector3List(xe.SelectSingleNode("vs").InnerText);
            if (vs.Count > 0)
            {
                int rootId = (int)HomeTypeCore.Utility.ParseInt(xe.GetAttribute("rootId"));
                if (rootId == 0)
                {
                    rootId = Utility.CreateRandomID(ref ks);
                    xe.SetAttribute("rootId", rootId.ToString());
                }
            }
        }
    }
    /// <summary>
    /// Removes the direct parent of each subObject from its own parent.
    /// </summary>
    public static void Delete(XmlDocument doc)
    {
        XmlNodeList contaNodes = doc.GetElementsByTagName("container");
        if (contaNodes != null)
        {
            foreach (XmlElement xe in contaNodes.Cast<XmlElement>().ToList())
            {
                XmlNodeList subObjNodes = xe.GetElementsByTagName("subObject");
                foreach (XmlElement xeSub in subObjNodes.Cast<XmlElement>().ToList())
                {
                    if (xeSub.ParentNode.ParentNode != null)
                        xeSub.ParentNode.ParentNode.RemoveChild(xeSub.ParentNode);
                }
            }
        }
    }
    /// <summary>
    /// Collects polygon ids, the part before @ of each adhere in Database.pd.contentDoc, and
    /// Database.pd.idKeys pairs as key-&gt;value strings into local lists.
    /// </summary>
    public static void ShowIDs(List<Polygon> polys,XmlDocument doc)
    {
        List<string> language_polys = new List<string>();
        foreach(Polygon poly in polys)
        {
            language_polys.Add(poly.id.ToString());
        }
        if (Database.pd.contentDoc != null)
        {
            List<string> language_doc = new List<string>();
            XmlNodeList contaNodes = Database.pd.contentDoc.GetElementsByTagName("container");
            if (contaNodes != null)
            {
                foreach (XmlElement xe in contaNodes)
                {
                    XmlNodeList subObjNodes = xe.GetElementsByTagName("subObject");
                    foreach (XmlElement xeSub in subObjNodes)
                    {
                        string adhere = xeSub.SelectSingleNode("adhere") != null ? xeSub.SelectSingleNode("adhere").InnerText : string.Empty; //HomeRoot_1@Face_Outer
                        string[] aps = adhere.Split(new[] { '@' });
                        language_doc.Add(aps[0]);
                    }
                }
            }
        }
        if (Database.pd.idKeys != null)
        {
            List<string> language_keys = new List<string>();
            foreach (KeyValuePair<string, string> kv in Database.pd.idKeys)
            {
                language_keys.Add(kv.Key + "->" + kv.Value);
            }
        }
    }
    public static void ShowIDsInD3(List<Polygon> polys, XmlDocument doc)
    {
        ShowIDs(polys,doc);
    }
}
