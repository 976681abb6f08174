/*
 * FBX 导出模板. Config loads fbx.xml at start-up and hands its text to XmlToFbx, which keeps the
 * parsed template for a later export; text that is not XML leaves no template.
 */
using System.Xml;
using UnityEngine;

public static class FbxExporter
{
    /// <summary>
    /// 当前的导出模板，未加载时为 null
    /// </summary>
    public static XmlDocument templet;

    public static void XmlToFbx(string xml)
    {
        templet = null;
        if (string.IsNullOrEmpty(xml))
        {
            return;
        }
        try
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            templet = doc;
        }
        catch (XmlException e)
        {
            Debug.LogError("fbx.xml: " + e.Message);
        }
    }
}
