/*
 * Reads the application's XML settings into shared Database fields and the V-Ray material
 * dictionary, and converts a floor plan between Polygon objects, live scene furniture and one XML
 * document. Saving runs SaveContent, then GetPolygonDefinition for cameras, the homeType element
 * and one polygon element per room, then either GetAllModels for the live 3D scene or
 * GetAllModelsFromParam to copy containers kept from the last load, then the dynamic
 * relationships. Loading runs ParseHomeXML, which rebuilds Database.pd and its polygons using the
 * same element names and separators, then ParseSceneObjectsXML, which flattens furniture
 * containers into a semicolon-delimited "content=(...)" load string. The config readers share the
 * config field, so ParseConfig must succeed first, and ParseInstruct and the default-model readers
 * also need Database.server to be set.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Xml;
using HomeTypeCore;
using PolygonClassLibrary;
using System.Text;

public class XMLManager
{
    /// <summary>
    /// Parsed settings document shared by every config reader in this class. ParseConfig sets it
    /// and resets it to null when parsing fails. With it null, ParseConfigValue falls back to an
    /// empty string, and the ParseDefault* readers, which do not check it, throw
    /// NullReferenceException.
    /// </summary>
    public XmlDocument config;

    /// <summary>
    /// Selects where SaveContent gets furniture: D3 reads live scene objects through GetAllModels,
    /// and any other value, Empty or D2, reuses the containers of the last loaded document.
    /// </summary>
    public enum SceneType
    {
        Empty = 0,
        D2 = 1,
        D3 = 2,
    }

    public XMLManager()
    {

    }

    /// <summary>
    /// Rebuilds Database.vrayMaterials from a three-level tree under the root info element, keyed
    /// by the three element names joined with dots. Each leaf's non-empty child texts become the
    /// value list, each name once plus a copy with the " (Instance)" suffix Unity gives instanced
    /// materials, so lookups match either form. Example: info/Wood/Oak/Floor holding M1, M1, M2
    /// gives key "Wood.Oak.Floor" with [M1, M1 (Instance), M2, M2 (Instance)]. Any failure returns
    /// false and leaves the dictionary partly filled.
    /// </summary>
    public bool ParseVrayMaterialList(string xmlstring)
    {
        try
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlstring);
            
            // Replaced before parsing, so entries from an earlier call never survive, even when
            // this call fails partway through.
            Database.vrayMaterials = new Dictionary<string, List<string>>();

            string xPath = "info";
            // SelectSingleNode returns null when the root is not named info, and reading
            // ChildNodes from null throws, which the catch turns into a false result.
            XmlNodeList xnList = doc.SelectSingleNode(xPath).ChildNodes;
            foreach (XmlNode parentNode in xnList)
            {
                XmlNodeList xnList1 = parentNode.ChildNodes;
                foreach (XmlNode parentNode1 in xnList1)
                {
                    XmlNodeList xnList2 = parentNode1.ChildNodes;
                    foreach (XmlNode node in xnList2)
                    {
                        // The key joins the element names of all three levels, so two leaves with
                        // the same three names make the Dictionary.Add below throw and abort the
                        // whole parse.
                        string key = parentNode.Name + "." + parentNode1.Name + "." + node.Name;
                        XmlNodeList childList = node.ChildNodes;
                        List<string> childNames = new List<string>();
                        foreach (XmlNode child in childList)
                        {
                            // Empty child texts are skipped, so a leaf whose children are all
                            // empty still gets its key, with an empty list.
                            if (child.InnerText != string.Empty)
                            {
                                // Both checks keep each name and its instance form unique within
                                // one leaf; the same name may still appear under different keys.
                                if(!childNames.Contains(child.InnerText))
                                    childNames.Add(child.InnerText);
                                if(!childNames.Contains(child.InnerText + " (Instance)"))
                                    childNames.Add(child.InnerText + " (Instance)");
                            }
                        }
                        Database.vrayMaterials.Add(key, childNames);
                    }    
                }
            }
        }
        catch
        {
            Debug.LogError("ERROR");
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// 解析系统配置信息
    /// </summary>
    /// <param name="config"></param>
    public bool ParseConfig(string config)
    {
        // Parses the settings text into the shared config document. On malformed XML the field
        // becomes null and false is returned, so later config lookups see no settings rather than
        // a stale document.
        try
        {
            this.config = new XmlDocument();
            this.config.LoadXml(config);
        }
        catch
        {
            this.config = null;
            return false;
        }
        return true;
    }

    /// <summary>
    /// 解析配置文件中的节点值
    /// 多资源地址，地址@分割
    /// </summary>
    /// <param name="server"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public string ParseMultiConfigValue(string server, string value)
    {
        string[] srcs = value.Split('@');
        for (int i = 0; i < srcs.Length; i++)
        {
            srcs[i] = server + srcs[i];
        }
        Debug.Log("OOK");
        return string.Join("@",srcs);
    }

    /// <summary>
    /// 解析配置文件中的节点值
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public object ParseConfigValue(string name,Type type)
    {
        // Looks the tag up anywhere in the settings and uses its text only when exactly one
        // element has that name. Zero matches, several matches, a null config or an exception all
        // pass an empty string on. The return value is whatever Utility.ParseStringValue gives for
        // that text and the requested type.
        string value = string.Empty;
        if (config != null)
        {
            try
            {
                XmlNodeList nodelist = config.GetElementsByTagName(name);
                // Requiring a count of one means that a tag name repeated anywhere in the
                // settings, even in an unrelated section, makes this lookup use the empty
                // fallback.
                if (nodelist.Count == 1)
                {
                    value = nodelist[0].InnerText;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                value = string.Empty;
            }
        }
        return Utility.ParseStringValue(value, type);
    }

    /// <summary>
    /// 解析shader列表
    /// </summary>
    /// <returns></returns>
    public Dictionary<string,string> ParseShaderList()
    {
        // Maps the name attribute of each shader element to its text. A second element with the
        // same name makes Dictionary.Add throw, and that exception is not caught here. Without
        // config the result is an empty dictionary.
        Dictionary<string, string> shaderList = new Dictionary<string,string>();
        if (config != null)
        {
            XmlNodeList nodelist = config.GetElementsByTagName("shader");
            // The foreach casts each node to XmlElement; GetElementsByTagName returns only
            // elements, so the cast holds.
            foreach (XmlElement node in nodelist)
            {
                shaderList.Add(node.GetAttribute("name"), node.InnerText);
            }
        }
        return shaderList;
    }

    /// <summary>
    /// 解析业务ID
    /// </summary>
    public void ParseTradeId()
    {
        // Copies each service ID from the settings tag of the same name into Database. Every value
        // goes through ParseConfigValue, so a missing or repeated tag stores whatever
        // ParseStringValue makes of an empty string.
        Database.tradeId_userLogin = (string)ParseConfigValue("tradeId_userLogin", typeof(string));
        Database.tradeId_userLogout = (string)ParseConfigValue("tradeId_userLogout", typeof(string));
        Database.tradeId_saveFeedback = (string)ParseConfigValue("tradeId_saveFeedback", typeof(string));
        Database.tradeId_queryMyRoomList = (string)ParseConfigValue("tradeId_queryMyRoomList", typeof(string));
        Database.tradeId_queryRoomList = (string)ParseConfigValue("tradeId_queryRoomList", typeof(string));
        Database.tradeId_queryRoom = (string)ParseConfigValue("tradeId_queryRoom", typeof(string));
        Database.tradeId_checkModelList = (string)ParseConfigValue("tradeId_checkModelList", typeof(string));
        Database.tradeId_addRoom = (string)ParseConfigValue("tradeId_addRoom", typeof(string));
        Database.tradeId_updateRoom = (string)ParseConfigValue("tradeId_updateRoom", typeof(string));
        Database.tradeId_queryModelList = (string)ParseConfigValue("tradeId_queryModelList", typeof(string));
        Database.tradeId_queryMaterialList = (string)ParseConfigValue("tradeId_queryMaterialList", typeof(string));
        Database.tradeId_queryAreaList = (string)ParseConfigValue("tradeId_queryAreaList", typeof(string));
        Database.tradeId_queryArea = (string)ParseConfigValue("tradeId_queryArea", typeof(string));
        Database.tradeId_queryPartList = (string)ParseConfigValue("tradeId_queryPartList", typeof(string));
        Database.tradeId_queryAllClass = (string)ParseConfigValue("tradeId_queryAllClass", typeof(string));
        Database.tradeId_checkLogin = (string)ParseConfigValue("tradeId_checkLogin", typeof(string));
        Database.tradeId_deleteRoom = (string)ParseConfigValue("tradeId_deleteRoom", typeof(string));
        Database.tradeId_addRendering = (string)ParseConfigValue("tradeId_addRendering", typeof(string));
        Database.tradeId_queryPendingRendering = (string)ParseConfigValue("tradeId_queryPendingRendering", typeof(string));
        Database.tradeId_updateRenderingStatus = (string)ParseConfigValue("tradeId_updateRenderingStatus", typeof(string));
    }

    /// <summary>
    /// 解析指令常量
    /// </summary>
    public void ParseInstruct()
    {
        // Response field names and the session key are stored unchanged, while the three addresses
        // below are built by prefixing Database.server, so the server must be assigned before this
        // runs.
        Database.retCode = (string)ParseConfigValue("retCode", typeof(string));
        Database.retMsg = (string)ParseConfigValue("retMsg", typeof(string));
        Database.jsessionid = (string)ParseConfigValue("jsessionid", typeof(string));
        Database.respond_success = (string)ParseConfigValue("respond_success", typeof(string));

        // Plain concatenation: a server of "srv/" and a jsonURL value of "json" give "srv/json",
        // so any separator must be part of one of the two values.
        Database.jsonURL = Database.server + (string)ParseConfigValue("jsonURL", typeof(string));
        Database.newUserLogin = Database.server + (string)ParseConfigValue("newUserLogin", typeof(string));
        Database.forgetPassworld = Database.server + (string)ParseConfigValue("forgetPassworld", typeof(string));
    }

    /// <summary>
    /// 解析类型空间风格
    /// </summary>
    public void ParseTypeStyleSpace()
    {
        // Each list is the setting's text split on commas without trimming, so spaces next to
        // commas stay part of the names.
        Database.roomTypeArray = ((string)ParseConfigValue("typeNames", typeof(string))).Split(',');
        Database.roomStyleArray = ((string)ParseConfigValue("styleNames", typeof(string))).Split(',');
        Database.roomSpaceArray = ((string)ParseConfigValue("spaceNames", typeof(string))).Split(',');
    }

    /// <summary>
    /// 解析房屋常量
    /// </summary>
    public void ParseRoomData()
    {
        // Loads building constants into Database. The homeHeight setting feeds defaultLayerHeight,
        // which ParseHomeXML passes to every Polygon.SetParams together with deviation,
        // selectZoffset and homeWallThick, so this must run before a plan is loaded.
        Database.defaultLayerHeight = (float)ParseConfigValue("homeHeight", typeof(float));
        Database.homeWallThick = (float)ParseConfigValue("homeWallThick", typeof(float));

        Database.homeBalconyHeight = (float)ParseConfigValue("homeBalconyHeight", typeof(float));
        Database.BalconyHandrailGap = (float)ParseConfigValue("BalconyHandrailGap", typeof(float));
        Database.BalconyHandrailHeight = (float)ParseConfigValue("BalconyHandrailHeight", typeof(float));

        Database.ceilingBorder = (float)ParseConfigValue("ceilingBorder", typeof(float));

        Database.loopThreshold = (float)ParseConfigValue("loopThreshold", typeof(float));

        Database.doorChangeDirThreshold = (float)ParseConfigValue("doorChangeDirThreshold", typeof(float));
        Database.selectZoffset = (float)ParseConfigValue("selectZoffset", typeof(float));

        Database.rotationAngle = (float)ParseConfigValue("rotationAngle", typeof(float));
        Database.deviation = (float)ParseConfigValue("deviation", typeof(float));
        // snapshotWidth is requested as typeof(int) and unboxed with an int cast, so the object
        // from ParseStringValue must be a boxed int; every other number here is unboxed as float.
        Database.snapshotWidth = (int)ParseConfigValue("snapshotWidth", typeof(int));
        Database.animFullTime = (float)ParseConfigValue("animFullTime", typeof(float));
        Database.animDefineNames = ((string)ParseConfigValue("animDefineNames", typeof(string))).Split(',');
        Database.animReturnWait = (float)ParseConfigValue("animReturnWait", typeof(float));

        // The list is recreated on every call, so repeated calls replace the comma-separated names
        // instead of appending to them.
        Database.systemManager = new List<string>();
        Database.systemManager.AddRange(((string)ParseConfigValue("systemManager", typeof(string))).Split(','));
    }

    /// <summary>
    /// 根据Scene中的Object生成XML字符串
    /// </summary>
    /// <returns></returns>
    public string CreateSceneObjectsXML()
    {
        // Builds a standalone XML document of only the live furniture, with the scene version as
        // an attribute. When the first home-type object can be found by name and has ObjectData
        // with load parameters, its mid and url are added as homeTypeID and homeTypeRUL. The
        // document is returned as an indented string, and in the Windows editor a copy is also
        // written to a fixed local file.
        XmlDocument doc = new XmlDocument();
        XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
        // InsertBefore with a null reference node appends the child; the document is still empty
        // here, so the declaration becomes its first node.
        doc.InsertBefore(dec, doc.DocumentElement);

        XmlElement info = doc.CreateElement("info");
        info.SetAttribute("scene_version", Database.scene_version);
        if (Database.HomeMD5List.Count > 0)
        {
            // GameObject.Find looks up active objects by name, so the first HomeMD5List entry must
            // equal the name of an active home-type object for the attributes to be written.
            GameObject go = GameObject.Find(Database.HomeMD5List[0]);
            if (go != null)
            {
                ObjectData data = go.GetComponent<ObjectData>();
                if (data != null && data.lp!=null)
                {
                    info.SetAttribute("homeTypeID", data.lp.mid);
                    info.SetAttribute("homeTypeRUL", data.lp.url);
                }
            }
        }
        doc.AppendChild(info);

        // Containers are appended directly under info, and the same document object is serialized
        // afterwards.
        GetAllModels(ref doc, info);

        if(Application.platform == RuntimePlatform.WindowsEditor)
            SaveXML("d:/scene_objects.xml",doc);

        return GetXMLString(doc);
    }

    /// <summary>
    /// 获取小家所有物体: 
    /// 门，窗户，模型，小物体
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="elementRoot"></param>
    public void GetAllModels(ref XmlDocument doc, XmlElement elementRoot)
    {
        // Writes one container element for each object on the furniture layer that has ObjectData
        // with non-null load parameters. Each container holds param, with the object name as sid,
        // mid, url, purl and an empty createTime. It also holds asynInfo and submatInfo, built
        // from the material parameter lists, and sub, with one subObject per direct child
        // transform. ParseSceneObjectsXML reads these exact element names back, so renaming an
        // element here requires the same change there.
        int mask = LayerMask.NameToLayer(LayerName.Furniture.ToString());
        object[] gos = Utility.GetSceneAllObjects(typeof(GameObject), mask);
        foreach (GameObject go in gos)
        {
            ObjectData data = go.GetComponent<ObjectData>();
            if (data != null && data.lp != null)
            {
                XmlElement container = doc.CreateElement("container");
                // childCount equals the number of subObject entries written under sub, one per
                // direct child.
                container.SetAttribute("childCount", go.transform.childCount.ToString());
                elementRoot.AppendChild(container);
                container.SetAttribute("setLayer", data.lp.objLayer.ToString());
                container.SetAttribute("animType", data.lp.animType.ToString());

                XmlElement param = doc.CreateElement("param");
                
                XmlElement sid = doc.CreateElement("sid");
                sid.InnerText = go.name;
                param.AppendChild(sid);
                
                XmlElement mid = doc.CreateElement("mid");
                mid.InnerText = data.lp.mid;
                param.AppendChild(mid);
                
                XmlElement url = doc.CreateElement("url");
                url.InnerText = data.lp.url;
                param.AppendChild(url);

                XmlElement purl = doc.CreateElement("purl");
                purl.InnerText = data.lp.purl;
                param.AppendChild(purl);

                // Left empty on save. ParseSceneObjectsXML adds a createTime entry whenever this
                // element exists, so every container saved here produces "createTime=;" in the
                // load string.
                XmlElement createTime = doc.CreateElement("createTime");
                param.AppendChild(createTime);

                XmlElement asynInfo = doc.CreateElement("asynInfo");
                // With no asynParams the asynInfo element stays empty, and the loader then
                // contributes only a lone ';' for it.
                if (data.lp.asynParams != null)
                {
                    foreach(MaterialParams asynParam in data.lp.asynParams)
                    {
                        XmlElement asyn = doc.CreateElement("asyn");

                        // Each dictionary entry becomes a child element named by its key, so keys
                        // must be valid XML names or CreateElement throws. A null result still
                        // appends an empty asyn element, which the loader turns into "asyn=()".
                        Dictionary<string,string> asynStr = MaterialParams.GetEffectiveParamString(asynParam, Database.floatPrecision);
                        if (asynStr != null)
                        {
                            foreach (KeyValuePair<string,string> item in asynStr)
                            {
                                XmlElement mparam = doc.CreateElement(item.Key);
                                mparam.InnerText = item.Value;
                                asyn.AppendChild(mparam);
                            }
                        }
                        asynInfo.AppendChild(asyn);
                    }
                }
                
                XmlElement submatInfo = doc.CreateElement("submatInfo");
                
                // Same layout as asynInfo, but taken from mixPrams and written as submat entries.
                if (data.lp.mixPrams != null)
                {
                    foreach (MaterialParams asynParam in data.lp.mixPrams)
                    {
                        XmlElement submat = doc.CreateElement("submat");

                        Dictionary<string, string> submatStr = MaterialParams.GetEffectiveParamString(asynParam, Database.floatPrecision);
                        if (submatStr != null)
                        {
                            foreach (KeyValuePair<string,string> item in submatStr)
                            {
                                XmlElement mparam = doc.CreateElement(item.Key);
                                mparam.InnerText = item.Value;
                                submat.AppendChild(mparam);
                            }
                        }
                        submatInfo.AppendChild(submat);
                    }
                }

                XmlElement sub = doc.CreateElement("sub");
                // Enumerating a Transform yields only its direct children, so deeper descendants
                // are not saved.
                foreach (Transform t in go.transform)
                {
                    XmlElement subObject = doc.CreateElement("subObject");

                    XmlElement position = doc.CreateElement("position");
                    // Position and rotation are taken in world space, while scale is the child's
                    // localScale.
                    position.InnerText = Utility.GetToString(t.transform.position, Database.floatPrecision);
                    subObject.AppendChild(position);

                    XmlElement rotation = doc.CreateElement("rotation");
                    rotation.InnerText = Utility.GetToString(t.transform.rotation, Database.floatPrecision);
                    subObject.AppendChild(rotation);

                    XmlElement scale = doc.CreateElement("scale");
                    scale.InnerText = Utility.GetToString(t.transform.localScale, Database.floatPrecision);
                    subObject.AppendChild(scale);

                    XmlElement adhere = doc.CreateElement("adhere");
                    // Every child must carry ModelData; if a child does not, GetComponent returns
                    // null, reading adhere throws, and the whole save stops.
                    adhere.InnerText = t.GetComponent<ModelData>().adhere;
                    subObject.AppendChild(adhere);

                    XmlElement atBuildLayer = doc.CreateElement("atBuildLayer");
                    atBuildLayer.InnerText = t.GetComponent<ModelData>().atBuildLayer.ToString();
                    subObject.AppendChild(atBuildLayer);

                    XmlElement instanceId = doc.CreateElement("objectId");
                    // Unity instance IDs are assigned at runtime and differ between sessions, so
                    // objectId identifies the object only within the session that wrote it.
                    instanceId.InnerText = t.gameObject.GetInstanceID().ToString();
                    subObject.AppendChild(instanceId);

                    sub.AppendChild(subObject);
                }

                // The container was attached to the root earlier; it is shared by reference, so
                // appending its children now still places them in the document, in the order
                // param, asynInfo, submatInfo, sub.
                container.AppendChild(param);
                container.AppendChild(asynInfo);
                container.AppendChild(submatInfo);
                container.AppendChild(sub);
            }
        }
    }

    /// <summary>
    /// 获取户型图使用到的动态关联关系
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="elementRoot"></param>
    private void GetDynamicRelationships(ref XmlDocument doc, XmlElement elementRoot)
    {
        // Writes one drData element per entry of Database.drs.Data, with its id, parentId, level
        // and containerName, under a dynamicRelationships element whose recordCount is drs.Length.
        // ParseHomeXML rebuilds Database.drs from the saved document through
        // DynamicRelationship.CreateFromXML.
        XmlElement dynamicRelationships = doc.CreateElement("dynamicRelationships");
        dynamicRelationships.SetAttribute("recordCount", Database.drs.Length.ToString());
        elementRoot.AppendChild(dynamicRelationships);

        foreach (DynamicRelationshipData drd in Database.drs.Data)
        {
            XmlElement dynamicRelationship = doc.CreateElement("drData");
            dynamicRelationship.SetAttribute("id", drd.id.ToString());
            dynamicRelationship.SetAttribute("parentId", drd.parentId.ToString());
            dynamicRelationship.SetAttribute("level", drd.level.ToString());
            dynamicRelationship.SetAttribute("containerName", drd.containerName);
            dynamicRelationships.AppendChild(dynamicRelationship);
        }
    }

    /// <summary>
    /// 组织原有数据
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="elementRoot"></param>
    /// <param name="pd"></param>
    private void GetAllModelsFromParam(ref XmlDocument doc, XmlElement elementRoot, ProductData pd)
    {
        // Copies the container elements of the previously loaded document into the new one;
        // SaveContent uses this outside the 3D view, where it does not read live furniture. Before
        // copying, the first '@'-separated id of each subObject's adhere value is remapped through
        // pd.idKeys. Example: adhere "12@3" with idKeys mapping "12" to "40" becomes "40@3", and
        // ids missing from the map stay unchanged. The edit is made in pd.contentDoc itself, so
        // the source document keeps the remapped values.
        XmlNodeList containers = pd.contentDoc.GetElementsByTagName("container");
        if (containers != null)
        {
            foreach (XmlElement container in containers)
            {
                XmlNodeList subObjects = container.GetElementsByTagName("subObject");
                foreach (XmlElement subObject in subObjects)
                {
                    // SelectSingleNode is relative to subObject, so only a direct adhere child
                    // counts; a missing one is treated as empty and skipped.
                    string adhere = subObject.SelectSingleNode("adhere") != null ? subObject.SelectSingleNode("adhere").InnerText : string.Empty;
                    if (!string.IsNullOrEmpty(adhere))
                    {
                        string[] ids = adhere.Split('@');
                        if (pd.idKeys.ContainsKey(ids[0]))
                        {
                            ids[0] = pd.idKeys[ids[0]];
                            adhere = string.Join("@", ids);
                            subObject.SelectSingleNode("adhere").InnerText = adhere;
                        }
                    }
                }
                // ImportNode with deep set to true copies the container and all its descendants
                // into this document; appending the original directly would throw because it
                // belongs to another document. The copy goes under the document element, which is
                // the info element SaveContent passes in.
                XmlNode root = doc.DocumentElement;
                XmlNode node = doc.ImportNode(container, true);
                root.AppendChild(node);
            }
        }
    }

    /// <summary>
    /// 获取XML字串
    /// </summary>
    /// <param name="doc"></param>
    /// <returns></returns>
    private string GetXMLString(XmlDocument doc)
    {
        // Renders the document with indentation into an in-memory buffer and decodes the bytes
        // as UTF-8. The writer is created with a null encoding, which
        // XmlTextWriter treats as UTF-8.
        string xmlString = string.Empty;
        MemoryStream ms = new MemoryStream();
        using (XmlTextWriter xtw = new XmlTextWriter(ms, null))
        {
            xtw.Formatting = Formatting.Indented;
            doc.WriteContentTo(xtw);
            // Close flushes the writer into the stream, so ms.ToArray on the next line sees the
            // complete output.
            xtw.Close();
            byte[] buffer = ms.ToArray();
            xmlString = System.Text.Encoding.UTF8.GetString(buffer);
        }
        return xmlString;
    }

    /// <summary>
    /// Writes the document, indented, to the given path and replaces any existing file; within this
    /// class it is called only for the Windows-editor copies. A path that cannot be written, such
    /// as a missing D: drive, is skipped.
    /// </summary>
    private void SaveXML(string path, XmlDocument doc)
    {
        try
        {
            using (XmlTextWriter xtw = new XmlTextWriter(path, null))
            {
                xtw.Formatting = Formatting.Indented;
                doc.WriteContentTo(xtw);
                xtw.Close();
            }
        }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
    }

    /// <summary>
    /// 解析XML文件中的Model数据
    /// </summary>
    /// <param name="doc"></param>
    /// <returns></returns>
    public void ParseSceneObjectsXML(XmlDocument doc, out string models, out string homeType, out Vector3 center)
    {
        // Flattens the furniture containers into one "content=(...)" group per subObject, joined
        // with ';', and sets center to the mean world position of all subObjects. A container's
        // first subObject also carries its asyn and submat data. Example: mid M, url U, setLayer
        // L, animType A, no materials and one subObject give "content=(mid=M;url=U';objLayer
        // =L;animType=A;;;position=P;rotation=R;...)". Here U' is U after Utility.ReplaceHost, and
        // the two bare ';' come from the empty asyn and submat parts. An exception is logged and
        // leaves models empty.
        models = string.Empty;
        homeType = string.Empty;
        center = Vector3.zero;
        int count = 0;
        try
        {
            List<string> m = new List<string>();

            XmlNodeList containerNodelist = doc.GetElementsByTagName("container");
            if (containerNodelist != null)
            {
                foreach (XmlElement container in containerNodelist)
                {
                    // mid and url are required: a container without param/mid or param/url makes
                    // SelectSingleNode return null, and the resulting exception ends the whole
                    // parse with models still empty.
                    string mid = "mid=" + container.SelectSingleNode("param/mid").InnerText + ";";
                    // The url passes through Utility.ReplaceHost before it enters the load string;
                    // the mid is copied unchanged.
                    string url = "url=" + Utility.ReplaceHost(container.SelectSingleNode("param/url").InnerText) + ";";
                    string objLayer = "objLayer =" + container.GetAttribute("setLayer") + ";";
                    string animType = "animType=" + container.GetAttribute("animType") + ";";
                    string op = string.Empty;

                    // createTime is optional. Containers written by GetAllModels always contain
                    // it, so they always produce a createTime entry, even when it is empty.
                    if(container.SelectSingleNode("param/createTime") != null)
                        op=  "createTime=" + container.SelectSingleNode("param/createTime").InnerText + ";";

                    // GetElementsByTagName searches only the descendants of this container, so
                    // each container's material lists stay separate.
                    XmlNodeList asynNodelist = container.GetElementsByTagName("asyn");
                    string asyn = string.Empty;
                    // GetElementsByTagName never returns null, so this block always runs; with no
                    // asyn elements the join gives an empty string plus the trailing ';', a lone
                    // ';'.
                    if (asynNodelist != null)
                    {
                        List<string> asyns = new List<string>();
                        foreach (XmlElement asynParam in asynNodelist)
                        {
                            List<string> sdata = new List<string>();
                            foreach (XmlElement cn in asynParam.ChildNodes)
                            {
                                // Each child becomes name=text; the names are the dictionary keys
                                // GetAllModels wrote, so the loader receives the same keys.
                                sdata.Add(cn.Name + "=" + cn.InnerText);
                            }
                            // Parentheses group one material's settings. Example: children a=1 and
                            // b=2 give "asyn=(a=1;b=2)", and several materials are joined with
                            // ';'.
                            asyns.Add("asyn=(" + string.Join(";", sdata.ToArray()) + ")");
                        }
                        asyn = string.Join(";", asyns.ToArray()) + ";";
                    }

                    XmlNodeList submatNodelist = container.GetElementsByTagName("submat");
                    string submat = string.Empty;
                    if (submatNodelist != null)
                    {
                        List<string> submats = new List<string>();
                        foreach (XmlElement submatParam in submatNodelist)
                        {
                            List<string> sdata = new List<string>();
                            foreach (XmlElement cn in submatParam.ChildNodes)
                            {
                                sdata.Add(cn.Name + "=" + cn.InnerText);
                            }
                            submats.Add("submat=("+string.Join(";", sdata.ToArray())+")");
                        }
                        submat = string.Join(";", submats.ToArray()) + ";";
                    }

                    XmlNodeList subObjectNodelist = container.GetElementsByTagName("subObject");
                    int subObjectCount = 0;
                    foreach (XmlElement subObject in subObjectNodelist)
                    {
                        string position = "position=" + subObject.SelectSingleNode("position").InnerText + ";";
                        string rotation = "rotation=" + subObject.SelectSingleNode("rotation").InnerText + ";";
                        // scale, adhere, atBuildLayer and objectId are optional, so documents
                        // without them still load; position and rotation are required.
                        string scale = subObject.SelectSingleNode("scale") != null ? "scale=" + subObject.SelectSingleNode("scale").InnerText + ";" : string.Empty;
                        string adhere = subObject.SelectSingleNode("adhere") != null ? "adhere=" + subObject.SelectSingleNode("adhere").InnerText + ";" : string.Empty;
                        string atBuildLayer = subObject.SelectSingleNode("atBuildLayer") != null ? "atBuildLayer=" + subObject.SelectSingleNode("atBuildLayer").InnerText + ";" : string.Empty;
                        string instanceId = subObject.SelectSingleNode("objectId") != null ? "objectId=" + subObject.SelectSingleNode("objectId").InnerText + ";" : string.Empty;

                        // Every subObject of every container adds to the sum, so center is the
                        // mean over all placed objects, not over containers. Example: positions
                        // (0,0,0) and (2,0,4) give a center of (1,0,2).
                        center += Utility.ParseVector<Vector3>(subObject.SelectSingleNode("position").InnerText);
                        count++;

                        // Only a container's first subObject carries asyn and submat, so a
                        // container with three children produces one group with materials and two
                        // groups without.
                        if (subObjectCount == 0)
                        {
                            m.Add("content=(" + mid + url + objLayer + animType + asyn + submat + position + rotation + scale + atBuildLayer + adhere + op + instanceId + ")");
                        }
                        else
                        {
                            m.Add("content=(" + mid + url + objLayer + animType  + position + rotation + scale + atBuildLayer + adhere + op + instanceId + ")");
                        }
                        subObjectCount++;
                    }
                }
            }
            if (count > 0)
                center = center/(float)count;
            models = string.Join(";", m.ToArray());
        }
        catch(Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Reduced flattening that loads the XML text itself and emits only mid, url, position and
    /// rotation per subObject, plus asyn and submat on each container's first subObject. It applies
    /// no ReplaceHost and computes no center. A parse error is logged and leaves models empty.
    /// </summary>
    public void ParseSceneObjectsXML(string xmlText, out string models, out string homeType)
    {
        models = string.Empty;
        homeType = string.Empty;
        XmlDocument doc = new XmlDocument();

        try
        {
            doc.LoadXml(xmlText);

            List<string> m = new List<string>();

            XmlNodeList containerNodelist = doc.GetElementsByTagName("container");
            if (containerNodelist != null)
            {
                foreach (XmlElement container in containerNodelist)
                {
                    string mid = "mid=" + container.SelectSingleNode("param/mid").InnerText + ";";
                    // The url is copied exactly as saved, while the XmlDocument overload rewrites
                    // it through Utility.ReplaceHost.
                    string url = "url=" + container.SelectSingleNode("param/url").InnerText + ";";

                    XmlNodeList asynNodelist = container.GetElementsByTagName("asyn");
                    string asyn = string.Empty;
                    if (asynNodelist != null)
                    {
                        List<string> asyns = new List<string>();
                        foreach (XmlElement asynParam in asynNodelist)
                        {
                            List<string> sdata = new List<string>();
                            foreach (XmlElement cn in asynParam.ChildNodes)
                            {
                                sdata.Add(cn.Name + "=" + cn.InnerText);
                            }
                            asyns.Add("asyn=(" + string.Join(";", sdata.ToArray()) + ")");
                        }
                        asyn = string.Join(";", asyns.ToArray()) + ";";
                    }

                    XmlNodeList submatNodelist = container.GetElementsByTagName("submat");
                    string submat = string.Empty;
                    if (submatNodelist != null)
                    {
                        List<string> submats = new List<string>();
                        foreach (XmlElement submatParam in submatNodelist)
                        {
                            List<string> sdata = new List<string>();
                            foreach (XmlElement cn in submatParam.ChildNodes)
                            {
                                sdata.Add(cn.Name + "=" + cn.InnerText);
                            }
                            submats.Add("submat=(" + string.Join(";", sdata.ToArray()) + ")");
                        }
                        submat = string.Join(";", submats.ToArray()) + ";";
                    }

                    XmlNodeList subObjectNodelist = container.GetElementsByTagName("subObject");
                    int subObjectCount = 0;
                    foreach (XmlElement subObject in subObjectNodelist)
                    {
                        string position = "position=" + subObject.SelectSingleNode("position").InnerText + ";";
                        string rotation = "rotation=" + subObject.SelectSingleNode("rotation").InnerText + ";";

                        // Example: a container with asyn a=1, no submat and two children gives
                        // "content=(mid=M;url=U;asyn=(a=1);;position=P;rotation=R;)" followed by
                        // "content=(mid=M;url=U;position=P2;rotation=R2;)".
                        if (subObjectCount == 0)
                        {
                            m.Add("content=(" + mid + url + asyn + submat + position + rotation + ")");
                        }
                        else
                        {
                            m.Add("content=(" + mid + url + position + rotation + ")");
                        }
                        subObjectCount++;
                    }
                }
            }
            models = string.Join(";", m.ToArray());
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// 保存户型数据
    /// </summary>
    /// <param name="polys"></param>
    /// <param name="pd"></param>
    /// <param name="stype"></param>
    /// <param name="addDefaultLight"></param>
    public XmlDocument SaveContent(List<Polygon> polys, ProductData pd, SceneType stype, bool addDefaultLight)
    {
        // Builds the full save document. The info root holds version, creation time, platform,
        // author and the optional cubemap, render quality and layer heights, followed by room
        // polygons, furniture and dynamic relationships. Furniture comes from the live scene only
        // for D3. Otherwise the containers of pd.contentDoc are copied when both it and pd.idKeys
        // exist, so a 2D save without a loaded document has no furniture. The document is returned
        // without being serialized.
        XmlDocument doc = new XmlDocument();
        XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
        doc.InsertBefore(dec, doc.DocumentElement);

        XmlElement info = doc.CreateElement("info");
        // The version attribute joins scene_version and version_main with '_', so "3" and "7" give
        // "3_7"; CreateSceneObjectsXML writes scene_version alone.
        info.SetAttribute("scene_version", Database.scene_version + "_" + Database.version_main);
        doc.AppendChild(info);

        XmlElement createTime = doc.CreateElement("createTime");
        // Local time in the current culture's default format, stored only as text.
        createTime.InnerText = DateTime.Now.ToString();
        info.AppendChild(createTime);

        XmlElement platform = doc.CreateElement("createPlatform");
        platform.InnerText = Database.platformType.ToString();
        info.AppendChild(platform);

        XmlElement author = doc.CreateElement("author");
        // Database.userInfo must be set, because its userName is read unconditionally.
        author.InnerText = Database.userInfo.userName;
        info.AppendChild(author);

        if (!string.IsNullOrEmpty(Database.userCubmeap))
        {
            XmlElement userCubmeapele = doc.CreateElement("userCubmeap");
            userCubmeapele.InnerText = Database.userCubmeap;
            info.AppendChild(userCubmeapele);
        }

        // Written when any one quality is set, and then all three children are written, empty ones
        // included, so ParseHomeXML always finds the same three names.
        if (!string.IsNullOrEmpty(Database.selStaticQuality) ||
            !string.IsNullOrEmpty(Database.selPanoQuality) ||
            !string.IsNullOrEmpty(Database.selVidioQuality))
        {
            XmlElement quality = doc.CreateElement("quality");

            XmlElement static_ = doc.CreateElement("static");
            static_.InnerText = Database.selStaticQuality;
            quality.AppendChild(static_);

            XmlElement pano = doc.CreateElement("pano");
            pano.InnerText = Database.selPanoQuality;
            quality.AppendChild(pano);

            XmlElement vidio = doc.CreateElement("vidio");
            vidio.InnerText = Database.selVidioQuality;
            quality.AppendChild(vidio);

            info.AppendChild(quality);
        }

        // layerHeights must be present for any polygon to be saved, because GetPolygonDefinition
        // looks up each polygon's height by its buildLayer.
        if (Database.layerHeights != null)
        {
            XmlElement layerHeights = doc.CreateElement("layerHeights");
            layerHeights.InnerText = Utility.FloatArrToString(Database.layerHeights, Database.floatPrecision);
            info.AppendChild(layerHeights);
        }
        
        // Cameras and the homeType element are written inside GetPolygonDefinition, so a save with
        // no polygons contains neither.
        if (polys != null && polys.Count > 0)
        {
            GetPolygonDefinition(ref doc, info, polys, pd,addDefaultLight);
        }

        if (stype == SceneType.D3)
        {
            GetAllModels(ref doc, info);
        }
        else
        {
            if(pd.contentDoc != null && pd.idKeys != null)
            {
                GetAllModelsFromParam(ref doc, info, pd);
            }
        }
  
        // When NGUIDocManager.IsIdMatch reports false for the document, DeleteNoMatchContent is
        // applied to it. This happens after furniture is added and before dynamic relationships
        // are appended, so the call sees containers but no drData.
        if (!NGUIDocManager.IsIdMatch(doc))
        {
            NGUIDocManager.DeleteNoMatchContent(doc);
        }
        GetDynamicRelationships(ref doc, info);

        // In the Windows editor a copy of the document is also written to a fixed local file.
        if(Application.platform == RuntimePlatform.WindowsEditor)
            SaveXML("d:/home.xml",doc);

        return doc;
    }

    /// <summary>
    /// 获取户型中所有房间顶点数据
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="elementRoot"></param>
    private void GetPolygonDefinition(ref XmlDocument doc, XmlElement elementRoot, List<Polygon> polys, ProductData pd, bool addDefaultLight)
    {
        // Writes the render cameras, the homeType element with the design-view camera, and, inside
        // homeType, one polygon element per room. Each polygon gets its flags and layer as
        // attributes, then optional post, balcony, stairs and label data, its outline vs,
        // sub-faces, holes, default lights and wall material and height lists. ParseHomeXML reads
        // the same names and separators, so the two methods must change together.
        if (Database.userRenderCameras != null && Database.userRenderCameras.Count > 0)
        {
            // ParseHomeXML looks this element up by exactly the same name.
            XmlElement ele = doc.CreateElement("senenRender");
            ele.SetAttribute("count", Database.userRenderCameras.Count.ToString());
            // renderType is stored once for all cameras; ParseHomeXML reads it back with
            // Database.ParseRenderTypes and requires this attribute whenever senenRender exists.
            ele.SetAttribute("renderType", Database.GetRenderTypes(Database.renderTypes));
            foreach (CameraInfo cinfo in Database.userRenderCameras)
            {
                XmlElement layout = doc.CreateElement("CameraInfo");

                Utility.CreateWriteSub(layout, doc.CreateElement("position"), Utility.Vector3ToString(cinfo.position, Database.floatPrecision));
                Utility.CreateWriteSub(layout, doc.CreateElement("targetPosition"), Utility.Vector3ToString(cinfo.targetPosition, Database.floatPrecision));
                Utility.CreateWriteSub(layout, doc.CreateElement("rotation"), Utility.QuaternionToComponentString(cinfo.rotation,Database.floatPrecision));
                Utility.CreateWriteSub(layout, doc.CreateElement("fov"), cinfo.fov.ToString(Database.floatPrecision));
                Utility.CreateWriteSub(layout, doc.CreateElement("isOrtho"), cinfo.isOrtho.ToString());
                Utility.CreateWriteSub(layout, doc.CreateElement("hoverCenter"), Utility.Vector3ToString(cinfo.hoverCenter, Database.floatPrecision));
                ele.AppendChild(layout);
            }
            elementRoot.AppendChild(ele);
        }

        XmlElement homeType = doc.CreateElement("homeType");
        homeType.SetAttribute("designCameraPos", Utility.Vector3ToString(pd.DesignCameraPos, Database.floatPrecision));
        homeType.SetAttribute("designCameraSize", pd.DesignCameraSize.ToString(Database.floatPrecision));
        // The user camera is saved only when its position is non-zero and both rotations differ
        // from identity; otherwise the three attributes are absent and ParseHomeXML passes empty
        // strings to its parsers.
        if (Database.u_cameraPosition != Vector3.zero && Database.u_cameraRotaion != Quaternion.identity && Database.u_cameraBodyRotaion != Quaternion.identity)
        {
            homeType.SetAttribute("u_cameraPosition", Utility.Vector3ToString(Database.u_cameraPosition, Database.floatPrecision));
            homeType.SetAttribute("u_cameraRotaion", Utility.QuaternionToComponentString(Database.u_cameraRotaion,Database.floatPrecision));
            homeType.SetAttribute("u_cameraBodyRotaion", Utility.QuaternionToComponentString(Database.u_cameraBodyRotaion,Database.floatPrecision));
        }
        elementRoot.AppendChild(homeType);

        foreach (Polygon p in polys)
        {
            XmlElement polygon = doc.CreateElement("polygon");

            polygon.SetAttribute("isLoop", p.isLoop.ToString());
            polygon.SetAttribute("isBalcony", p.isBalcony.ToString());
            
            polygon.SetAttribute("isPost", p.isPost.ToString());
            
            polygon.SetAttribute("buildLayer", p.buildLayer.ToString());
            // Database.layerHeights must have an entry at p.buildLayer, or the indexer throws and
            // the save stops. Because the height comes from the layer, polygons on the same layer
            // always share it.
            polygon.SetAttribute("layerHeight", Database.layerHeights[p.buildLayer].ToString(Database.floatPrecision));
            polygon.SetAttribute("isStaggered", p.isStaggered.ToString());
            polygon.SetAttribute("staggeredHeight", p.staggeredHeight.ToString());
            // The polygon's id is saved as rootId; ParseHomeXML assigns it to both id and rootId.
            polygon.SetAttribute("rootId", p.id.ToString());

            // Post data is written only when the polygon is a post and has PostData; ParseHomeXML
            // likewise reads postData only for polygons whose isPost attribute is true.
            if (p.isPost)
            {
                if (p.pd != null)
                {
                    XmlElement postData = doc.CreateElement("postData");
                    polygon.AppendChild(postData);

                    XmlElement floorRect = doc.CreateElement("floorRect");
                    floorRect.InnerText = Utility.RectToString(p.pd.floorRect);
                    postData.AppendChild(floorRect);

                    XmlElement height = doc.CreateElement("height");
                    height.InnerText = p.pd.height.ToString(Database.floatPrecision);
                    postData.AppendChild(height);

                    XmlElement iconMatResource = doc.CreateElement("iconMatResource");
                    iconMatResource.InnerText = p.pd.iconMatResource;
                    postData.AppendChild(iconMatResource);

                    XmlElement length = doc.CreateElement("length");
                    length.InnerText = p.pd.length.ToString(Database.floatPrecision);
                    postData.AppendChild(length);

                    XmlElement mid = doc.CreateElement("mid");
                    mid.InnerText = p.pd.mid;
                    postData.AppendChild(mid);

                    XmlElement modelurl = doc.CreateElement("modelurl");
                    modelurl.InnerText = p.pd.modelurl;
                    postData.AppendChild(modelurl);

                    XmlElement postType = doc.CreateElement("postType");
                    // postType and setLayer are written as enum names and read back with
                    // Enum.Parse, so renaming an enum member stops documents that use the old name
                    // from loading.
                    postType.InnerText = p.pd.postType.ToString();
                    postData.AppendChild(postType);

                    XmlElement postVs = doc.CreateElement("postVs");
                    // postVs is read back with GetVector3List, so Vector3ListToString must produce
                    // ';'-separated points of three comma-separated numbers.
                    postVs.InnerText = Utility.Vector3ListToString(p.pd.postVs);
                    postData.AppendChild(postVs);

                    XmlElement rectRotation = doc.CreateElement("rectRotation");
                    rectRotation.InnerText = p.pd.rectRotation.ToString(Database.floatPrecision);
                    postData.AppendChild(rectRotation);

                    XmlElement rise = doc.CreateElement("rise");
                    rise.InnerText = p.pd.rise.ToString(Database.floatPrecision);
                    postData.AppendChild(rise);

                    XmlElement setLayer = doc.CreateElement("setLayer");
                    setLayer.InnerText = p.pd.setLayer.ToString();
                    postData.AppendChild(setLayer);

                    XmlElement url = doc.CreateElement("url");
                    url.InnerText = p.pd.url;
                    postData.AppendChild(url);

                    XmlElement width = doc.CreateElement("width");
                    width.InnerText = p.pd.width.ToString(Database.floatPrecision);
                    postData.AppendChild(width);

                    XmlElement worldCenter = doc.CreateElement("worldCenter");
                    worldCenter.InnerText = Utility.Vector3ToString(p.pd.worldCenter, Database.floatPrecision);
                    postData.AppendChild(worldCenter);

                    XmlElement worldRotation = doc.CreateElement("worldRotation");
                    worldRotation.InnerText = Utility.QuaternionToComponentString(p.pd.worldRotation, Database.floatPrecision);
                    postData.AppendChild(worldRotation);

                    XmlElement radius = doc.CreateElement("radius");
                    radius.InnerText = p.pd.radius.ToString(Database.floatPrecision);
                    postData.AppendChild(radius);
                }
            }

            // A balcony face is saved whenever it is set; on load, a balcony without one falls
            // back to its outline.
            if (p.balconyFaceVS != null)
            {
                XmlElement balconyFaceVS = doc.CreateElement("balconyFaceVS");
                polygon.AppendChild(balconyFaceVS);
                balconyFaceVS.InnerText = Utility.Vector3ListToString(p.balconyFaceVS);
            }

            if (p.stairsData != null)
            {
                // Each StairsData gets its own stairsData element with its step, base and fence
                // parts. ParseHomeXML treats stairsType, roatateAngle and holeRadius as optional
                // and reads the fence group only when fenceModelurl exists.
                foreach (StairsData sd in p.stairsData)
                {
                    XmlElement stairsData = doc.CreateElement("stairsData");
                    polygon.AppendChild(stairsData);

                    XmlElement baseHeight = doc.CreateElement("baseHeight");
                    baseHeight.InnerText = sd.baseHeight.ToString(Database.floatPrecision);
                    stairsData.AppendChild(baseHeight);

                    XmlElement baseLength = doc.CreateElement("baseLength");
                    baseLength.InnerText = sd.baseLength.ToString(Database.floatPrecision);
                    stairsData.AppendChild(baseLength);

                    XmlElement baseMid = doc.CreateElement("baseMid");
                    baseMid.InnerText = sd.baseMid;
                    stairsData.AppendChild(baseMid);

                    XmlElement baseModelurl = doc.CreateElement("baseModelurl");
                    baseModelurl.InnerText = sd.baseModelurl;
                    stairsData.AppendChild(baseModelurl);

                    XmlElement baseRise = doc.CreateElement("baseRise");
                    baseRise.InnerText = sd.baseRise.ToString(Database.floatPrecision);
                    stairsData.AppendChild(baseRise);

                    XmlElement baseWidth = doc.CreateElement("baseWidth");
                    baseWidth.InnerText = sd.baseWidth.ToString(Database.floatPrecision);
                    stairsData.AppendChild(baseWidth);

                    XmlElement ceilingHole = doc.CreateElement("ceilingHole");
                    ceilingHole.InnerText = Utility.Vector3ListToString(sd.ceilingHole);
                    stairsData.AppendChild(ceilingHole);

                    XmlElement floorHole = doc.CreateElement("floorHole");
                    floorHole.InnerText = Utility.Vector3ListToString(sd.floorHole);
                    stairsData.AppendChild(floorHole);

                    XmlElement floorRect = doc.CreateElement("floorRect");
                    floorRect.InnerText = Utility.RectToString(sd.floorRect);
                    stairsData.AppendChild(floorRect);

                    XmlElement iconMatResource = doc.CreateElement("iconMatResource");
                    iconMatResource.InnerText = sd.iconMatResource;
                    stairsData.AppendChild(iconMatResource);

                    XmlElement objId = doc.CreateElement("objId");
                    objId.InnerText = sd.objId.ToString();
                    stairsData.AppendChild(objId);

                    XmlElement rectRotation = doc.CreateElement("rectRotation");
                    rectRotation.InnerText = sd.rectRotation.ToString(Database.floatPrecision);
                    stairsData.AppendChild(rectRotation);

                    XmlElement setLayer = doc.CreateElement("setLayer");
                    setLayer.InnerText = sd.setLayer.ToString();
                    stairsData.AppendChild(setLayer);

                    XmlElement stepHeight = doc.CreateElement("stepHeight");
                    stepHeight.InnerText = sd.stepHeight.ToString(Database.floatPrecision);
                    stairsData.AppendChild(stepHeight);

                    XmlElement stepLength = doc.CreateElement("stepLength");
                    stepLength.InnerText = sd.stepLength.ToString(Database.floatPrecision);
                    stairsData.AppendChild(stepLength);

                    XmlElement stepMid = doc.CreateElement("stepMid");
                    stepMid.InnerText = sd.stepMid;
                    stairsData.AppendChild(stepMid);

                    XmlElement stepModelurl = doc.CreateElement("stepModelurl");
                    stepModelurl.InnerText = sd.stepModelurl;
                    stairsData.AppendChild(stepModelurl);

                    XmlElement stepRise = doc.CreateElement("stepRise");
                    stepRise.InnerText = sd.stepRise.ToString(Database.floatPrecision);
                    stairsData.AppendChild(stepRise);

                    XmlElement stepWidth = doc.CreateElement("stepWidth");
                    stepWidth.InnerText = sd.stepWidth.ToString(Database.floatPrecision);
                    stairsData.AppendChild(stepWidth);

                    XmlElement tilingNum = doc.CreateElement("tilingNum");
                    tilingNum.InnerText = sd.tilingNum.ToString();
                    stairsData.AppendChild(tilingNum);

                    XmlElement worldCenter = doc.CreateElement("worldCenter");
                    worldCenter.InnerText = Utility.Vector3ToString(sd.worldCenter, Database.floatPrecision);
                    stairsData.AppendChild(worldCenter);

                    XmlElement worldRotation = doc.CreateElement("worldRotation");
                    worldRotation.InnerText = Utility.QuaternionToComponentString(sd.worldRotation, Database.floatPrecision);
                    stairsData.AppendChild(worldRotation);

                    XmlElement stairsType = doc.CreateElement("stairsType");
                    stairsType.InnerText = sd.type.ToString();
                    stairsData.AppendChild(stairsType);

                    XmlElement roatateAngle = doc.CreateElement("roatateAngle");
                    roatateAngle.InnerText = sd.roatateAngle.ToString(Database.floatPrecision);
                    stairsData.AppendChild(roatateAngle);

                    XmlElement holeRadius = doc.CreateElement("holeRadius");
                    holeRadius.InnerText = sd.holeRadius.ToString(Database.floatPrecision);
                    stairsData.AppendChild(holeRadius);

                    XmlElement fenceHeight = doc.CreateElement("fenceHeight");
                    fenceHeight.InnerText = sd.fenceHeight.ToString(Database.floatPrecision);
                    stairsData.AppendChild(fenceHeight);

                    XmlElement fenceLength = doc.CreateElement("fenceLength");
                    fenceLength.InnerText = sd.fenceLength.ToString(Database.floatPrecision);
                    stairsData.AppendChild(fenceLength);

                    XmlElement fenceMid = doc.CreateElement("fenceMid");
                    fenceMid.InnerText = sd.fenceMid;
                    stairsData.AppendChild(fenceMid);

                    XmlElement fenceModelurl = doc.CreateElement("fenceModelurl");
                    fenceModelurl.InnerText = sd.fenceModelurl;
                    stairsData.AppendChild(fenceModelurl);

                    XmlElement fenceRise = doc.CreateElement("fenceRise");
                    fenceRise.InnerText = sd.fenceRise.ToString(Database.floatPrecision);
                    stairsData.AppendChild(fenceRise);

                    XmlElement fenceWidth = doc.CreateElement("fenceWidth");
                    fenceWidth.InnerText = sd.fenceWidth.ToString(Database.floatPrecision);
                    stairsData.AppendChild(fenceWidth);
                }
            }

            if (p.labelData != null)
            {
                foreach (LabelData ld in p.labelData)
                {
                    // Labels save only face id, id and position; ParseHomeXML derives the icon and
                    // size from the id, so those fields are not stored.
                    XmlElement labelData = doc.CreateElement("labelData");
                    polygon.AppendChild(labelData);

                    XmlElement associateFaceId = doc.CreateElement("associateFaceId");
                    associateFaceId.InnerText = ld.associateFaceId.ToString();
                    labelData.AppendChild(associateFaceId);

                    XmlElement id = doc.CreateElement("id");
                    id.InnerText = ld.id.ToString();
                    labelData.AppendChild(id);

                    XmlElement position = doc.CreateElement("position");
                    position.InnerText = Utility.Vector3ToString(ld.position, Database.floatPrecision);
                    labelData.AppendChild(position);
                }
            }

            List<string> balconySplits = new List<string>();
            // Each int[] contributes its first two values in sequence, flattening the pairs.
            // Example: {0,3} and {5,7} give "0,3,5,7", and an empty list gives an empty attribute.
            // ParseHomeXML passes the text to Utility.GetBalconyVsIndex.
            foreach (int[] splits in p.balconyVsIndex)
            {
                balconySplits.Add(splits[0].ToString());
                balconySplits.Add(splits[1].ToString());
            }
            polygon.SetAttribute("balconyVsIndex", string.Join(",", balconySplits.ToArray()));
            polygon.SetAttribute("md5", p.md5);
            // Polygons are nested inside homeType, not the info root; ParseHomeXML still finds
            // them because GetElementsByTagName searches the whole document.
            homeType.AppendChild(polygon);

            List<string> backwardLines = new List<string>();
            foreach (Vector3 v in p.vs)
            {
                backwardLines.Add(Utility.Vector3ToString(v, Database.floatPrecision));
            }

            XmlElement vs = doc.CreateElement("vs");
            // Points are ';'-separated. On load, GetVector3List keeps only entries that split into
            // exactly three comma parts, so Vector3ToString must keep that "x,y,z" form.
            vs.InnerText = string.Join(";", backwardLines.ToArray());
            // maturl and matMid are attributes of the vs element, and ParseHomeXML reads them from
            // the same node.
            if (p.faceObjMat != null)
            {
                vs.SetAttribute("maturl", p.faceObjMat);
            }
            if(p.faceObjMatMid != null)
            {
                vs.SetAttribute("matMid", p.faceObjMatMid);
            }
            polygon.AppendChild(vs);

            // divideWallIds must be non-null. It is written as a comma list only when it has
            // entries, and ParseHomeXML starts from an empty list when the element is missing.
            if (p.divideWallIds.Count > 0)
            {
                XmlElement divideWallIds = doc.CreateElement("divideWallIds");
                List<string> strids = new List<string>();
                foreach (int wallid in p.divideWallIds)
                {
                    strids.Add(wallid.ToString());
                }
                divideWallIds.InnerText = string.Join(",", strids.ToArray());
                polygon.AppendChild(divideWallIds);
            }
            //子对象
            if (p.subvs != null && p.subvs.Count > 0)
            {
                XmlElement subvs = doc.CreateElement("subvs");
                int index = 0;
                foreach (List<Vector3> subs in p.subvs)
                {
                    XmlElement subvsList = doc.CreateElement("subvsList");
                    List<string> subPos = new List<string>();
                    foreach (Vector3 v in subs)
                    {
                        subPos.Add(Utility.Vector3ToString(v, Database.floatPrecision));
                    }
                    subvsList.InnerText = string.Join(";", subPos.ToArray());
                    // A sub-face material is written only when the material list has the same
                    // length as subvs and this entry is set. Otherwise the attribute is omitted,
                    // and GetAttribute on load returns an empty string for it.
                    if (p.faceSubObjsMat != null && p.faceSubObjsMat.Count == p.subvs.Count && p.faceSubObjsMat[index] != null)
                    {
                        subvsList.SetAttribute("maturl", p.faceSubObjsMat[index]);
                    }
                    subvs.AppendChild(subvsList);

                    // Colors are written for as many sub-faces as subvsColor covers. On load, a
                    // sub-face without a color gets Utility.RandomColor, so its color can differ
                    // each time it is loaded.
                    if (p.subvsColor != null && p.subvsColor.Count > index)
                    {
                        subvsList.SetAttribute("color", Utility.ColorToString(p.subvsColor[index], Database.floatPrecision));
                    }
                    index++;
                }
                polygon.AppendChild(subvs);
            }

            // Each hole stores type, id, door direction and its wall points v0 and v1 as
            // attributes, and the rest as child elements. ParseHomeXML requires rate, center,
            // segmentIndex, size, worldCenter, worldRotation, holeP0, holeP1, modelurl, mid,
            // animType and setLayer.
            foreach (HoleData hd in p.holes)
            {
                XmlElement hole = doc.CreateElement("holedata");
                hole.SetAttribute("holeType", hd.type.ToString());
                hole.SetAttribute("id", hd.id.ToString());
                hole.SetAttribute("doorDirction", hd.doorDirction.ToString());

                hole.SetAttribute("v0", Utility.Vector3ToString(hd.v0, Database.floatPrecision));
                hole.SetAttribute("v1", Utility.Vector3ToString(hd.v1, Database.floatPrecision));
                polygon.AppendChild(hole);

                XmlElement hrate = doc.CreateElement("rate");
                hrate.InnerText = hd.rate.ToString(Database.floatPrecision);
                hole.AppendChild(hrate);

                XmlElement hcenter = doc.CreateElement("center");
                hcenter.InnerText = Utility.Vector3ToString(hd.center, Database.floatPrecision);
                hole.AppendChild(hcenter);

                XmlElement segmentIndex = doc.CreateElement("segmentIndex");
                // segmentIndex is "index0,index1", for example "2,3"; GetIndexs reads the first
                // two numbers back.
                segmentIndex.InnerText = hd.index0.ToString() + "," + hd.index1.ToString();
                hole.AppendChild(segmentIndex);

                XmlElement size = doc.CreateElement("size");
                // size packs width, height, thick and rise in that order, each formatted with
                // floatPrecision, for example "0.9,2.1,0.24,0". GetSizes reads them back by
                // position, so the order must not change.
                size.InnerText = hd.width.ToString(Database.floatPrecision) + "," + hd.height.ToString(Database.floatPrecision) + "," + hd.thick.ToString(Database.floatPrecision) + "," + hd.rise.ToString(Database.floatPrecision);
                hole.AppendChild(size);

                XmlElement hworldCenter = doc.CreateElement("worldCenter");
                hworldCenter.InnerText = Utility.Vector3ToString(hd.worldCenter, Database.floatPrecision);
                hole.AppendChild(hworldCenter);

                XmlElement hworldRotation = doc.CreateElement("worldRotation");
                hworldRotation.InnerText = Utility.QuaternionToComponentString(hd.worldRotation, Database.floatPrecision);
                hole.AppendChild(hworldRotation);

                XmlElement holeP0 = doc.CreateElement("holeP0");
                holeP0.InnerText = Utility.Vector3ToString(hd.holeP0, Database.floatPrecision);
                hole.AppendChild(holeP0);

                XmlElement holeP1 = doc.CreateElement("holeP1");
                holeP1.InnerText = Utility.Vector3ToString(hd.holeP1, Database.floatPrecision);
                hole.AppendChild(holeP1);

                XmlElement hmodelurl = doc.CreateElement("modelurl");
                hmodelurl.InnerText = hd.modelurl;
                hole.AppendChild(hmodelurl);

                XmlElement hmodelId = doc.CreateElement("modelId");
                hmodelId.InnerText = hd.modelId.ToString();
                hole.AppendChild(hmodelId);

                XmlElement hmid = doc.CreateElement("mid");
                hmid.InnerText = hd.mid;
                hole.AppendChild(hmid);

                // All maturl elements are written first and then all matname elements, both
                // counted by maturls, so mnames must be at least as long as maturls. The reader
                // pairs them by position.
                if (hd.maturls != null)
                {
                    for (int i = 0; i < hd.maturls.Count; i++)
                    {
                        XmlElement maturl = doc.CreateElement("maturl");
                        maturl.InnerText = hd.maturls[i];
                        hole.AppendChild(maturl);
                    }

                    for (int i = 0; i < hd.maturls.Count; i++)
                    {
                        XmlElement matname = doc.CreateElement("matname");
                        matname.InnerText = hd.mnames[i];
                        hole.AppendChild(matname);
                    }
                }

                XmlElement icon = doc.CreateElement("icon");
                icon.InnerText = hd.iconMatResource;
                hole.AppendChild(icon);

                XmlElement animType = doc.CreateElement("animType");
                animType.InnerText = hd.animType.ToString();
                hole.AppendChild(animType);

                XmlElement setLayer = doc.CreateElement("setLayer");
                setLayer.InnerText = hd.setLayer.ToString();
                hole.AppendChild(setLayer);

                // The ceiling index and sky-window outline are written only for SkyWindow holes;
                // the reader loads them for any hole that has the elements.
                if (hd.type == HoleType.SkyWindow)
                {
                    XmlElement ceilingIndex = doc.CreateElement("ceilingIndex");
                    ceilingIndex.InnerText = hd.ceilingIndex.ToString();
                    hole.AppendChild(ceilingIndex);

                    XmlElement cvsele = doc.CreateElement("ceilingSkyWindowHoles");
                    cvsele.InnerText = Utility.Vector3ListToString(hd.ceilingSkyWindowHoles);
                    hole.AppendChild(cvsele);
                }

                // Only the y of the window shape's circleCentre is saved; the reader rebuilds the
                // shape with x set to 0.
                if (hd.ws != null)
                {
                    XmlElement shape = doc.CreateElement("shape");
                    hole.AppendChild(shape);
                    XmlElement circleCentre = doc.CreateElement("circleCentre");
                    circleCentre.InnerText = hd.ws.circleCentre.y.ToString(Database.floatPrecision);
                    shape.AppendChild(circleCentre);
                }
            }

            // Light sets are written only when addDefaultLight is true and lightPos has entries,
            // one set per position. Each set repeats the polygon's single defaultLight. When
            // lightRotation and lightID are non-empty, they must be at least as long as lightPos,
            // because they are indexed by the same i.
            if (addDefaultLight && p.lightPos != null && p.lightPos.Count > 0)
            {
                for (int i = 0; i < p.lightPos.Count; i++)
                {
                    XmlElement defaultLightSet = doc.CreateElement("defaultLightSet");
                    polygon.AppendChild(defaultLightSet);

                    XmlElement defaultLight = doc.CreateElement("defaultLight");
                    defaultLight.InnerText = p.defaultLight;
                    defaultLightSet.AppendChild(defaultLight);

                    if (p.lightPos != null && p.lightPos.Count > 0)
                    {
                        XmlElement lightPos = doc.CreateElement("lightPos");
                        lightPos.InnerText = Utility.Vector3ToString(p.lightPos[i], Database.floatPrecision);
                        defaultLightSet.AppendChild(lightPos);
                    }

                    if (p.lightRotation != null && p.lightRotation.Count > 0)
                    {
                        XmlElement lightRotation = doc.CreateElement("lightRotation");
                        lightRotation.InnerText = Utility.QuaternionToComponentString(p.lightRotation[i], Database.floatPrecision);
                        defaultLightSet.AppendChild(lightRotation);
                    }

                    if (p.lightID != null && p.lightID.Count > 0)
                    {
                        XmlElement lightID = doc.CreateElement("lightID");
                        lightID.InnerText = p.lightID[i];
                        defaultLightSet.AppendChild(lightID);
                    }
                }
            }

            // Material lists are joined with ',' and ParseHomeXML splits them on ',', so an entry
            // containing a comma comes back as two entries. An empty list is written as an empty
            // string, which reads back as a list with one empty entry.
            if (p.wallInnerObjsMat != null)
            {
                XmlElement wallInnerObjsMat = doc.CreateElement("wallInnerObjsMat");
                wallInnerObjsMat.InnerText = string.Join(",", p.wallInnerObjsMat.ToArray());
                polygon.AppendChild(wallInnerObjsMat);
            }

            if (p.wallOutterObjsMat != null)
            {
                XmlElement wallOutterObjsMat = doc.CreateElement("wallOutterObjsMat");
                wallOutterObjsMat.InnerText = string.Join(",", p.wallOutterObjsMat.ToArray());
                polygon.AppendChild(wallOutterObjsMat);
            }

            if (p.wallLineObjsMat != null)
            {
                XmlElement wallLineObjsMat = doc.CreateElement("wallLineObjsMat");
                wallLineObjsMat.InnerText = string.Join(",", p.wallLineObjsMat.ToArray());
                polygon.AppendChild(wallLineObjsMat);
            }

            if (p.wallLineOutsideObjsMat != null)
            {
                XmlElement wallLineOutsideObjsMat = doc.CreateElement("wallLineOutsideObjsMat");
                wallLineOutsideObjsMat.InnerText = string.Join(",", p.wallLineOutsideObjsMat.ToArray());
                polygon.AppendChild(wallLineOutsideObjsMat);
            }

            if (p.wallLineOtherObjsMat != null)
            {
                XmlElement wallLineOtherObjsMat = doc.CreateElement("wallLineOtherObjsMat");
                wallLineOtherObjsMat.InnerText = string.Join(",", p.wallLineOtherObjsMat.ToArray());
                polygon.AppendChild(wallLineOtherObjsMat);
            }

            // Mid lists come after the material lists. On load, each material list first creates a
            // Mid list of the same size, and a saved Mid element then replaces it.
            if (p.wallInnerObjsMatMid != null)
            {
                XmlElement wallInnerObjsMatMid = doc.CreateElement("wallInnerObjsMatMid");
                wallInnerObjsMatMid.InnerText = string.Join(",", p.wallInnerObjsMatMid.ToArray());
                polygon.AppendChild(wallInnerObjsMatMid);
            }

            if (p.wallOutterObjsMatMid != null)
            {
                XmlElement wallOutterObjsMatMid = doc.CreateElement("wallOutterObjsMatMid");
                wallOutterObjsMatMid.InnerText = string.Join(",", p.wallOutterObjsMatMid.ToArray());
                polygon.AppendChild(wallOutterObjsMatMid);
            }

            if (p.wallLineObjsMatMid != null)
            {
                XmlElement wallLineObjsMatMid = doc.CreateElement("wallLineObjsMatMid");
                wallLineObjsMatMid.InnerText = string.Join(",", p.wallLineObjsMatMid.ToArray());
                polygon.AppendChild(wallLineObjsMatMid);
            }

            if (p.wallLineOutsideObjsMatMid != null)
            {
                XmlElement wallLineOutsideObjsMatMid= doc.CreateElement("wallLineOutsideObjsMatMid");
                wallLineOutsideObjsMatMid.InnerText = string.Join(",", p.wallLineOutsideObjsMatMid.ToArray());
                polygon.AppendChild(wallLineOutsideObjsMatMid);
            }

            if (p.wallLineOtherObjsMatMid != null)
            {
                XmlElement wallLineOtherObjsMatMid= doc.CreateElement("wallLineOtherObjsMatMid");
                wallLineOtherObjsMatMid.InnerText = string.Join(",", p.wallLineOtherObjsMatMid.ToArray());
                polygon.AppendChild(wallLineOtherObjsMatMid);
            }

            // Wall heights use default float formatting rather than floatPrecision; each value is
            // read back with Utility.ParseFloat.
            if (p.wallLineHeights != null)
            {
                XmlElement wallLineHeights = doc.CreateElement("wallLineHeights");
                List<string> lineHeights = new List<string>();
                foreach (float fheight in p.wallLineHeights)
                {
                    lineHeights.Add(fheight.ToString());
                }
                wallLineHeights.InnerText = string.Join(",", lineHeights.ToArray());
                polygon.AppendChild(wallLineHeights);
            }

            if (p.wallLineHeightsOutside != null)
            {
                XmlElement wallLineHeightsOutside = doc.CreateElement("wallLineHeightsOutside");
                List<string> lineHeights = new List<string>();
                foreach (float fheight in p.wallLineHeightsOutside)
                {
                    lineHeights.Add(fheight.ToString());
                }
                wallLineHeightsOutside.InnerText = string.Join(",", lineHeights.ToArray());
                polygon.AppendChild(wallLineHeightsOutside);
            }

            if (p.wallLineHeightsOther != null)
            {
                XmlElement wallLineHeightsOther = doc.CreateElement("wallLineHeightsOther");
                List<string> lineHeights = new List<string>();
                foreach (float fheight in p.wallLineHeightsOther)
                {
                    lineHeights.Add(fheight.ToString());
                }
                wallLineHeightsOther.InnerText = string.Join(",", lineHeights.ToArray());
                polygon.AppendChild(wallLineHeightsOther);
            }
        }
    }

    /// <summary>
    /// 从场景容器中获取配置文件
    /// </summary>
    /// <returns></returns>
    public string SaveGroup()
    {
        // Serializes the live furniture to a temporary document, flattens it with
        // ParseSceneObjectsXML, and appends ";center=" followed by the mean position of all placed
        // objects. The result replaces Database.pd.modelAndMatsLoadParam, so Database.pd must
        // exist, and is also returned.
        XmlDocument doc = new XmlDocument();
        XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
        doc.InsertBefore(dec, doc.DocumentElement);

        XmlElement info = doc.CreateElement("info");
        info.SetAttribute("scene_version", Database.scene_version);
        doc.AppendChild(info);

        GetAllModels(ref doc, info);
        string models = string.Empty;
        string homeType = string.Empty;
        Vector3 center = Vector3.zero;
        ParseSceneObjectsXML(doc, out models, out homeType, out center);
        // Example: models "content=(...)" and a center of (1,0,2) give "content=(...);center="
        // followed by that vector formatted with floatPrecision; with no furniture the result
        // starts with ';'.
        models +=  ";center="+Utility.GetToString(center,Database.floatPrecision);
        Database.pd.modelAndMatsLoadParam = models;
        return models;
    }

    /// <summary>
    /// 设置Scene场景
    /// </summary>
    public bool ParseHomeXML(string xml)
    {
        // Loads the text as XML and passes it to the XmlDocument overload; malformed text returns
        // false without touching Database.
        XmlDocument doc = new XmlDocument();
        try
        {
            doc.LoadXml(xml);
        }
        catch (Exception e)
        {
            doc = null;
        }
        if (doc != null)
        {
            return ParseHomeXML(doc);
        }
        return false;
    }

    /// <summary>
    /// 解析渲染的XML文件
    /// </summary>
    /// <param name="doc"></param>
    /// <returns></returns>
    public bool ParseHomeXML(XmlDocument doc)
    {
        // Restores a whole plan into shared state. It repairs the document and rebuilds
        // Database.drs, render quality, layer heights, cubemap and render cameras. It then
        // replaces Database.pd with a new ProductData holding this document and one Polygon per
        // polygon element, and flattens the furniture into pd.modelAndMatsLoadParam. It returns
        // true only when at least one polygon with vertices was loaded. A missing required element
        // throws NullReferenceException and an unknown enum name makes Enum.Parse throw
        // ArgumentException; neither is caught here.
        NGUIDocManager.ForcedCompatible(doc);

        if (!NGUIDocManager.IsIdMatch(doc))
        {
            NGUIDocManager.ForcedAssociationNoMatchContent(doc);
        }
        else
        {
        }

        Database.drs = new DynamicRelationship();
        Database.drs.CreateFromXML(doc);

        // The XmlNodeList indexer returns null for an empty list, so a missing quality element
        // leaves all three selections empty instead of throwing.
        XmlElement quality = doc.GetElementsByTagName("quality")[0] as XmlElement;
        Database.selStaticQuality = string.Empty;
        Database.selPanoQuality = string.Empty;
        Database.selVidioQuality = string.Empty;
        if (quality != null)
        {
            XmlNode static_ = quality.SelectSingleNode("static");
            if (static_ != null)
            {
                Database.selStaticQuality = static_.InnerText;
            }
            XmlNode pano = quality.SelectSingleNode("pano");
            if (pano != null)
            {
                Database.selPanoQuality = pano.InnerText;
            }
            XmlNode vidio = quality.SelectSingleNode("vidio");
            if (vidio != null)
            {
                Database.selVidioQuality = vidio.InnerText;
            }
        }

        XmlElement layerHeights = doc.GetElementsByTagName("layerHeights")[0] as XmlElement;
        // Without a layerHeights element, the plan counts as one layer and Database.layerHeights
        // keeps its previous value.
        Database.totalBuilder = 1;
        if (layerHeights != null)
        {
            Database.layerHeights = Utility.StringToFloatArr(layerHeights.InnerText);
            Database.totalBuilder = Database.layerHeights.Count;
        }

        // The cubemap is overwritten only when the element is present, so a plan without one keeps
        // the value set before.
        if (doc.GetElementsByTagName("userCubmeap")[0] != null)
        {
            Database.userCubmeap = doc.GetElementsByTagName("userCubmeap")[0].InnerText;
        }

        XmlElement senenRender = doc.GetElementsByTagName("senenRender")[0] as XmlElement;
        // The camera list is recreated on every load, so cameras from an earlier plan never carry
        // over.
        Database.userRenderCameras = new List<CameraInfo>();
        if (senenRender != null)
        {
            Database.renderTypes = Database.ParseRenderTypes(senenRender.Attributes["renderType"].Value);
            // Every child node is taken as a camera. position, targetPosition, rotation, fov and
            // isOrtho are required, while hoverCenter defaults to the zero vector.
            foreach(XmlNode node in senenRender.ChildNodes)
            {
                CameraInfo info = new CameraInfo();
                info.position = Utility.ParseVector<Vector3>(node.SelectSingleNode("position").InnerText);
                info.targetPosition = Utility.ParseVector<Vector3>(node.SelectSingleNode("targetPosition").InnerText);
                info.rotation = Utility.ParseRotation(node.SelectSingleNode("rotation").InnerText);
                info.fov = Utility.ParseFloat(node.SelectSingleNode("fov").InnerText);
                // bool.Parse accepts "True" or "False" in any letter case, which matches what
                // bool.ToString wrote.
                info.isOrtho = bool.Parse(node.SelectSingleNode("isOrtho").InnerText);
                info.hoverCenter = node.SelectSingleNode("hoverCenter") == null ? Vector3.zero : Utility.ParseVector<Vector3>(node.SelectSingleNode("hoverCenter").InnerText);
                Database.userRenderCameras.Add(info);
            }
        }

        Database.pd = new ProductData();
        // Keeping the document allows a later non-D3 SaveContent to copy its furniture containers
        // through GetAllModelsFromParam.
        Database.pd.contentDoc = doc;

        // homeType must exist; without it the indexer returns null and reading its attributes
        // throws.
        XmlElement homeType = doc.GetElementsByTagName("homeType")[0] as XmlElement;
        Database.pd.DesignCameraPos = Utility.ParseVector<Vector3>(homeType.GetAttribute("designCameraPos"));
        Database.pd.DesignCameraSize = Utility.ParseFloat(homeType.GetAttribute("designCameraSize"));
        Database.u_cameraPosition = Utility.ParseVector<Vector3>(homeType.GetAttribute("u_cameraPosition"));
        Database.u_cameraRotaion = Utility.ParseRotation(homeType.GetAttribute("u_cameraRotaion"));
        Database.u_cameraBodyRotaion = Utility.ParseRotation(homeType.GetAttribute("u_cameraBodyRotaion"));

        XmlNodeList polygons = doc.GetElementsByTagName("polygon");
        foreach (XmlElement polyNode in polygons)
        {
            // vs is required. A polygon whose outline parses to no points is skipped entirely, so
            // none of its holes, stairs or materials are loaded.
            List<Vector3> vs = GetVector3List(polyNode.SelectSingleNode("vs").InnerText);
            if (vs.Count > 0)
            {
                Polygon polygon = new Polygon(vs);
                // These parameters are shared Database values, several of which ParseRoomData
                // reads from the settings, so the config must be parsed before a plan is loaded.
                polygon.SetParams(Database.deviation, Database.selectZoffset, Database.homeWallThick, Database.defaultLayerHeight, Database.polyNormalColors, Database.polySelectColors, Database.elementZorder);

                polygon.isLoop = Utility.ParseBool(polyNode.GetAttribute("isLoop"));
                polygon.isBalcony = Utility.ParseBool(polyNode.GetAttribute("isBalcony"));
                polygon.buildLayer = (int)Utility.ParseInt(polyNode.GetAttribute("buildLayer"));
                // layerHeight comes from the polygon's own attribute, which SaveContent took from
                // Database.layerHeights for the polygon's layer.
                polygon.layerHeight = Utility.ParseFloat(polyNode.GetAttribute("layerHeight"));
                // When md5 is missing or empty, it is derived from the MD5 of the raw vs text, so
                // the same outline text always gives the same value.
                polygon.md5 = polyNode.GetAttribute("md5") == string.Empty ? Utility.MD5Encrypt(polyNode.SelectSingleNode("vs").InnerText) : polyNode.GetAttribute("md5");
                polygon.divideWallIds = new List<int>();
                // The saved rootId becomes both the id and the rootId of the new polygon.
                polygon.rootId = polygon.id = (int)Utility.ParseInt(polyNode.GetAttribute("rootId"));
                // A missing isPost attribute means the polygon is not a post.
                polygon.isPost = polyNode.GetAttribute("isPost") == string.Empty ? false : Utility.ParseBool(polyNode.GetAttribute("isPost"));
                
                if (polyNode.SelectSingleNode("divideWallIds") != null)
                {
                    polygon.divideWallIds = Utility.GetIdDivideWalls(polyNode.SelectSingleNode("divideWallIds").InnerText);
                }

                polygon.balconyVsIndex = Utility.GetBalconyVsIndex(polyNode.GetAttribute("balconyVsIndex"));

                if (polyNode.SelectSingleNode("vs").Attributes["maturl"] != null)
                {
                    polygon.faceObjMat = (polyNode.SelectSingleNode("vs") as XmlElement).GetAttribute("maturl");
                }

                if (polyNode.SelectSingleNode("vs").Attributes["matMid"] != null)
                {
                    polygon.faceObjMatMid = (polyNode.SelectSingleNode("vs") as XmlElement).GetAttribute("matMid");
                }

                XmlNode postData = polyNode.SelectSingleNode("postData");
                // Post data is read only when the attribute marks a post and the element exists;
                // every child listed here is then required.
                if (postData != null && polygon.isPost)
                {
                    polygon.pd = new PostData();
                    polygon.pd.floorRect = Utility.ParseRect(postData.SelectSingleNode("floorRect").InnerText);
                    polygon.pd.height = Utility.ParseFloat(postData.SelectSingleNode("height").InnerText);
                    polygon.pd.iconMatResource = postData.SelectSingleNode("iconMatResource").InnerText;
                    polygon.pd.length = Utility.ParseFloat(postData.SelectSingleNode("length").InnerText);
                    polygon.pd.mid = postData.SelectSingleNode("mid").InnerText;
                    polygon.pd.modelurl = postData.SelectSingleNode("modelurl").InnerText;
                    polygon.pd.postType = (PostType)System.Enum.Parse(typeof(PostType), postData.SelectSingleNode("postType").InnerText);
                    polygon.pd.postVs = GetVector3List(postData.SelectSingleNode("postVs").InnerText);
                    polygon.pd.rectRotation = Utility.ParseFloat(postData.SelectSingleNode("rectRotation").InnerText);
                    polygon.pd.rise = Utility.ParseFloat(postData.SelectSingleNode("rise").InnerText);
                    polygon.pd.setLayer = (LayerName)System.Enum.Parse(typeof(LayerName), postData.SelectSingleNode("setLayer").InnerText);
                    polygon.pd.url = postData.SelectSingleNode("url").InnerText;
                    polygon.pd.width = Utility.ParseFloat(postData.SelectSingleNode("width").InnerText);
                    polygon.pd.worldCenter = Utility.ParseVector<Vector3>(postData.SelectSingleNode("worldCenter").InnerText);
                    polygon.pd.worldRotation = Utility.ParseRotation(postData.SelectSingleNode("worldRotation").InnerText);
                    polygon.pd.radius = Utility.ParseFloat(postData.SelectSingleNode("radius").InnerText);
                }

                // A saved balcony face is used when present; otherwise a balcony takes
                // Utility.CopyVectorList of its outline, and non-balconies keep null.
                if (polyNode.SelectSingleNode("balconyFaceVS") != null)
                {
                    polygon.balconyFaceVS = GetVector3List(polyNode.SelectSingleNode("balconyFaceVS").InnerText);
                }
                else if (polygon.isBalcony && polyNode.SelectSingleNode("balconyFaceVS") == null)
                {
                    polygon.balconyFaceVS = Utility.CopyVectorList(polygon.vs);
                }

                // Whatever its source, the balcony face goes through
                // PL_Polygon.CorrectionOrientation before use.
                if (polygon.balconyFaceVS != null)
                {
                    PL_Polygon.CorrectionOrientation(polygon.balconyFaceVS);
                }

                XmlNodeList dn = polyNode.GetElementsByTagName("stairsData");
                // GetElementsByTagName never returns null, so stairsData is always a new list,
                // empty when the polygon has no stairs.
                if (dn != null)
                {
                    polygon.stairsData = new List<StairsData>();
                    foreach (XmlElement stairsData in dn)
                    {
                        StairsData sd = new StairsData();
                        sd.baseHeight = Utility.ParseFloat(stairsData.SelectSingleNode("baseHeight").InnerText);
                        sd.baseLength = Utility.ParseFloat(stairsData.SelectSingleNode("baseLength").InnerText);
                        sd.baseMid = stairsData.SelectSingleNode("baseMid").InnerText;
                        sd.baseModelurl = stairsData.SelectSingleNode("baseModelurl").InnerText;
                        sd.baseRise = Utility.ParseFloat(stairsData.SelectSingleNode("baseRise").InnerText);
                        sd.baseWidth = Utility.ParseFloat(stairsData.SelectSingleNode("baseWidth").InnerText);
                        sd.ceilingHole = Utility.GetVector3List(stairsData.SelectSingleNode("ceilingHole").InnerText).ToArray();
                        sd.floorHole = Utility.GetVector3List(stairsData.SelectSingleNode("floorHole").InnerText).ToArray();
                        sd.floorRect = Utility.ParseRect(stairsData.SelectSingleNode("floorRect").InnerText);
                        sd.iconMatResource = stairsData.SelectSingleNode("iconMatResource").InnerText;
                        sd.rectRotation = Utility.ParseFloat(stairsData.SelectSingleNode("rectRotation").InnerText);
                        sd.setLayer = (LayerName)System.Enum.Parse(typeof(LayerName), stairsData.SelectSingleNode("setLayer").InnerText);
                        sd.stepHeight = Utility.ParseFloat(stairsData.SelectSingleNode("stepHeight").InnerText);
                        sd.stepLength = Utility.ParseFloat(stairsData.SelectSingleNode("stepLength").InnerText);
                        sd.stepMid = stairsData.SelectSingleNode("stepMid").InnerText;
                        sd.stepModelurl = stairsData.SelectSingleNode("stepModelurl").InnerText;
                        sd.stepRise = Utility.ParseFloat(stairsData.SelectSingleNode("stepRise").InnerText);
                        sd.stepWidth = Utility.ParseFloat(stairsData.SelectSingleNode("stepWidth").InnerText);
                        sd.tilingNum = (int)Utility.ParseInt(stairsData.SelectSingleNode("tilingNum").InnerText);
                        sd.worldCenter = Utility.ParseVector<Vector3>(stairsData.SelectSingleNode("worldCenter").InnerText);
                        sd.worldRotation = Utility.ParseRotation(stairsData.SelectSingleNode("worldRotation").InnerText);

                        // Plans without stairsType load as Stone; roatateAngle and holeRadius keep
                        // their StairsData defaults when absent.
                        if (stairsData.SelectSingleNode("stairsType") != null) sd.type = (StairsType)System.Enum.Parse(typeof(StairsType), stairsData.SelectSingleNode("stairsType").InnerText);
                        else sd.type = StairsType.Stone;
                        if (stairsData.SelectSingleNode("roatateAngle") != null) sd.roatateAngle = Utility.ParseFloat(stairsData.SelectSingleNode("roatateAngle").InnerText);
                        if (stairsData.SelectSingleNode("holeRadius") != null) sd.holeRadius = Utility.ParseFloat(stairsData.SelectSingleNode("holeRadius").InnerText);
                        // fenceModelurl marks the fence group; once it exists, all six fence
                        // elements are required.
                        if (stairsData.SelectSingleNode("fenceModelurl") != null)
                        {
                            sd.fenceHeight = Utility.ParseFloat(stairsData.SelectSingleNode("fenceHeight").InnerText);
                            sd.fenceLength = Utility.ParseFloat(stairsData.SelectSingleNode("fenceLength").InnerText);
                            sd.fenceMid = stairsData.SelectSingleNode("fenceMid").InnerText;
                            sd.fenceModelurl = stairsData.SelectSingleNode("fenceModelurl").InnerText;
                            sd.fenceRise = Utility.ParseFloat(stairsData.SelectSingleNode("fenceRise").InnerText);
                            sd.fenceWidth = Utility.ParseFloat(stairsData.SelectSingleNode("fenceWidth").InnerText);
                        }
                        
                        polygon.stairsData.Add(sd);
                    }
                }

                XmlNodeList ln = polyNode.GetElementsByTagName("labelData");
                if (ln != null)
                {
                    // As with stairs, labelData is always a new list, empty when there are no
                    // labels.
                    polygon.labelData = new List<LabelData>();
                    foreach (XmlElement ld in ln)
                    {
                        LabelData data = new LabelData();
                        data.associateFaceId = (int)Utility.ParseInt(ld.SelectSingleNode("associateFaceId").InnerText);
                        data.id = (int)Utility.ParseInt(ld.SelectSingleNode("id").InnerText);
                        data.position = Utility.ParseVector<Vector3>(ld.SelectSingleNode("position").InnerText);
                        // The icon path and display size are derived rather than stored. Example:
                        // id 3 gives "Materials/Label_3", and every label gets the fixed size
                        // 0.845 by 0.806.
                        data.iconMatResource = "Materials/Label_" + data.id;
                        data.size = new Vector2(0.845f, 0.806f);
                        polygon.labelData.Add(data);
                    }
                }

                // subvsColor is always a new list. subvs and the two sub-face material lists are
                // created only when a subvs element exists; otherwise they keep whatever the
                // Polygon constructor set.
                polygon.subvsColor = new List<Color>();
                if (polyNode.GetElementsByTagName("subvs").Count > 0)
                {
                    XmlNodeList sn = polyNode.GetElementsByTagName("subvsList");
                    polygon.faceSubObjsMat = new List<string>();
                    polygon.faceSubObjsMatMid = new List<string>();
                    polygon.subvs = new List<List<Vector3>>();
                    foreach (XmlElement assetNode in sn)
                    {
                        List<Vector3> subvs = GetVector3List(assetNode.InnerText);
                        polygon.subvs.Add(subvs);
                        if (assetNode.GetAttribute("maturl") != null)
                        {
                            polygon.faceSubObjsMat.Add(assetNode.GetAttribute("maturl"));
                        }
                        else
                        {
                            polygon.faceSubObjsMat.Add(null);
                        }
                        if (assetNode.GetAttribute("matMid") != null)
                        {
                            polygon.faceSubObjsMatMid.Add(assetNode.GetAttribute("matMid"));
                        }
                        else
                        {
                            polygon.faceSubObjsMatMid.Add(null);
                        }
                        // A missing or empty color attribute gives the sub-face a random color, so
                        // unsaved colors differ between loads.
                        if (assetNode.GetAttribute("color") != null && assetNode.GetAttribute("color") != string.Empty)
                        {
                            polygon.subvsColor.Add(Utility.ParseColor(assetNode.GetAttribute("color")));
                        }
                        else
                        {
                            polygon.subvsColor.Add(Utility.RandomColor());
                        }
                    }
                }

                // Holes are always a new list, rebuilt from the holedata elements in document
                // order.
                polygon.holes = new List<HoleData>();
                XmlNodeList holedatas = polyNode.GetElementsByTagName("holedata");
                foreach (XmlElement hn in holedatas)
                {
                    HoleData hd = new HoleData();
                    // holeType and doorDirction are read from attributes as enum names, and
                    // Enum.Parse throws for a name the enum does not define.
                    hd.type = (HoleType)System.Enum.Parse(typeof(HoleType), hn.GetAttribute("holeType"));
                    hd.rate = Utility.ParseFloat(hn.SelectSingleNode("rate").InnerText);

                    hd.center = Utility.ParseVector<Vector3>(hn.SelectSingleNode("center").InnerText);
                    hd.doorDirction = (DoorDirction)System.Enum.Parse(typeof(DoorDirction), hn.GetAttribute("doorDirction"));
                    hd.id = (int)Utility.ParseInt(hn.GetAttribute("id"));

                    // segmentIndex must hold at least two comma-separated numbers and size at
                    // least four, or the helpers throw IndexOutOfRangeException.
                    int[] indexs = GetIndexs(hn.SelectSingleNode("segmentIndex").InnerText);
                    hd.index0 = indexs[0];
                    hd.index1 = indexs[1];

                    float[] sizes = GetSizes(hn.SelectSingleNode("size").InnerText);
                    hd.width = sizes[0];
                    hd.height = sizes[1];
                    hd.thick = sizes[2];
                    hd.rise = sizes[3];

                    hd.worldCenter = Utility.ParseVector<Vector3>(hn.SelectSingleNode("worldCenter").InnerText);
                    hd.worldRotation = Utility.ParseRotation(hn.SelectSingleNode("worldRotation").InnerText);

                    hd.holeP0 = Utility.ParseVector<Vector3>(hn.SelectSingleNode("holeP0").InnerText);
                    hd.holeP1 = Utility.ParseVector<Vector3>(hn.SelectSingleNode("holeP1").InnerText);

                    hd.v0 = Utility.ParseVector<Vector3>(hn.GetAttribute("v0"));
                    hd.v1 = Utility.ParseVector<Vector3>(hn.GetAttribute("v1"));

                    hd.modelurl = hn.SelectSingleNode("modelurl").InnerText;
                    hd.mid = hn.SelectSingleNode("mid").InnerText;

                    hd.maturls = new List<string>();
                    XmlNodeList maturlList = hn.GetElementsByTagName("maturl");
                    // maturl and matname are collected from this hole's descendants in document
                    // order, which pairs them by index as they were written.
                    foreach (XmlElement maturl in maturlList)
                    {
                        hd.maturls.Add(maturl.InnerText);
                    }

                    hd.mnames = new List<string>();
                    XmlNodeList mnameList = hn.GetElementsByTagName("matname");
                    foreach (XmlElement matname in mnameList)
                    {
                        hd.mnames.Add(matname.InnerText);
                    }

                    // icon is optional: when the element is missing, reading InnerText throws and
                    // the catch stores null.
                    try
                    {
                        hd.iconMatResource = hn.SelectSingleNode("icon").InnerText;
                    }
                    catch
                    {
                        hd.iconMatResource = null;
                    }

                    // animType and setLayer are required and parsed as enum names.
                    hd.animType = (FurnitureAnimType)System.Enum.Parse(typeof(FurnitureAnimType), hn.SelectSingleNode("animType").InnerText);
                    hd.setLayer = (LayerName)System.Enum.Parse(typeof(LayerName), hn.SelectSingleNode("setLayer").InnerText);

                    // ceilingIndex and ceilingSkyWindowHoles are read whenever present, not only
                    // for SkyWindow holes.
                    if (hn.SelectSingleNode("ceilingIndex") != null)
                        hd.ceilingIndex = (int)Utility.ParseInt(hn.SelectSingleNode("ceilingIndex").InnerText);

                    if (hn.SelectSingleNode("ceilingSkyWindowHoles") != null)
                    {
                        hd.ceilingSkyWindowHoles = GetVector3List(hn.SelectSingleNode("ceilingSkyWindowHoles").InnerText);
                    }

                    if (hn.SelectSingleNode("shape") != null)
                    {
                        hd.ws = new WindowShape();
                        if (hn.SelectSingleNode("shape").SelectSingleNode("circleCentre") != null)
                        {
                            // Only the y of circleCentre is stored, so x is always 0 after
                            // loading.
                            hd.ws.circleCentre = new Vector2(0f, Utility.ParseFloat(hn.SelectSingleNode("shape").SelectSingleNode("circleCentre").InnerText));
                        }
                    }

                    polygon.holes.Add(hd);
                }

                // Light lists are reset for each polygon. defaultLight is overwritten by each set,
                // so the last set wins, and the three lists grow only when a set has the matching
                // child, so their lengths can differ.
                polygon.defaultLight = string.Empty;
                polygon.lightPos = new List<Vector3>();
                polygon.lightRotation = new List<Quaternion>();
                polygon.lightID = new List<string>();
                XmlNodeList lightSets = polyNode.GetElementsByTagName("defaultLightSet");
                foreach(XmlElement lightSet in lightSets)
                {
                    polygon.defaultLight = lightSet.SelectSingleNode("defaultLight").InnerText;
                    if(lightSet.SelectSingleNode("lightPos") != null)
                    {
                        polygon.lightPos.Add(Utility.ParseVector<Vector3>(lightSet.SelectSingleNode("lightPos").InnerText));
                    }
                    if(lightSet.SelectSingleNode("lightRotation") != null)
                    {
                        polygon.lightRotation.Add(Utility.ParseRotation(lightSet.SelectSingleNode("lightRotation").InnerText));
                    }
                    if(lightSet.SelectSingleNode("lightID") != null)
                    {
                        polygon.lightID.Add(lightSet.SelectSingleNode("lightID").InnerText);
                    }
                }

                // Each material list is split on ',' and gets a Mid list of the same size from
                // Utility.InitList. A saved Mid element later replaces that list, so these blocks
                // must stay before the Mid blocks.
                if (polyNode.SelectSingleNode("wallInnerObjsMat") != null)
                {
                    polygon.wallInnerObjsMat = new List<string>();
                    polygon.wallInnerObjsMat.AddRange(polyNode.SelectSingleNode("wallInnerObjsMat").InnerText.Split(','));
                    polygon.wallInnerObjsMatMid = Utility.InitList(polygon.wallInnerObjsMat.Count);
                }

                if (polyNode.SelectSingleNode("wallOutterObjsMat") != null)
                {
                    polygon.wallOutterObjsMat = new List<string>();
                    polygon.wallOutterObjsMat.AddRange(polyNode.SelectSingleNode("wallOutterObjsMat").InnerText.Split(','));
                    // For circular posts every outer-wall face gets the first non-empty material;
                    // this check reads polygon.pd, which is loaded only from postData.
                    polygon.wallOutterObjsMatMid = Utility.InitList(polygon.wallOutterObjsMat.Count);
                    //填充圆柱墙面材质
                    if (polygon.isPost && polygon.pd.postType == PostType.Circular) ReplenishCircularMats(polygon.wallOutterObjsMat);
                }

                if (polyNode.SelectSingleNode("wallLineObjsMat") != null)
                {
                    polygon.wallLineObjsMat = new List<string>();
                    polygon.wallLineObjsMat.AddRange(polyNode.SelectSingleNode("wallLineObjsMat").InnerText.Split(','));
                    polygon.wallLineObjsMatMid = Utility.InitList(polygon.wallLineObjsMat.Count);
                }

                if (polyNode.SelectSingleNode("wallLineOutsideObjsMat") != null)
                {
                    polygon.wallLineOutsideObjsMat = new List<string>();
                    polygon.wallLineOutsideObjsMat.AddRange(polyNode.SelectSingleNode("wallLineOutsideObjsMat").InnerText.Split(','));
                    polygon.wallLineOutsideObjsMatMid = Utility.InitList(polygon.wallLineOutsideObjsMat.Count);
                }

                if (polyNode.SelectSingleNode("wallLineOtherObjsMat") != null)
                {
                    polygon.wallLineOtherObjsMat = new List<string>();
                    polygon.wallLineOtherObjsMat.AddRange(polyNode.SelectSingleNode("wallLineOtherObjsMat").InnerText.Split(','));
                    polygon.wallLineOtherObjsMatMid = Utility.InitList(polygon.wallLineOtherObjsMat.Count);
                }

                // A saved Mid list replaces the placeholder list created with its material list,
                // so its length is whatever was saved.
                if (polyNode.SelectSingleNode("wallInnerObjsMatMid") != null)
                {
                    polygon.wallInnerObjsMatMid = new List<string>();
                    polygon.wallInnerObjsMatMid.AddRange(polyNode.SelectSingleNode("wallInnerObjsMatMid").InnerText.Split(','));
                }

                if (polyNode.SelectSingleNode("wallOutterObjsMatMid") != null)
                {
                    polygon.wallOutterObjsMatMid = new List<string>();
                    // When the outer-wall Mid list is saved, circular posts get the same
                    // first-non-empty fill as their materials.
                    polygon.wallOutterObjsMatMid.AddRange(polyNode.SelectSingleNode("wallOutterObjsMatMid").InnerText.Split(','));
                    //填充圆柱墙面材质
                    if (polygon.isPost && polygon.pd.postType == PostType.Circular) ReplenishCircularMatsMid(polygon.wallOutterObjsMatMid);
                }

                if (polyNode.SelectSingleNode("wallLineObjsMatMid") != null)
                {
                    polygon.wallLineObjsMatMid = new List<string>();
                    polygon.wallLineObjsMatMid.AddRange(polyNode.SelectSingleNode("wallLineObjsMatMid").InnerText.Split(','));
                }

                if (polyNode.SelectSingleNode("wallLineOutsideObjsMatMid") != null)
                {
                    polygon.wallLineOutsideObjsMatMid = new List<string>();
                    polygon.wallLineOutsideObjsMatMid.AddRange(polyNode.SelectSingleNode("wallLineOutsideObjsMatMid").InnerText.Split(','));
                }

                if (polyNode.SelectSingleNode("wallLineOtherObjsMatMid") != null)
                {
                    polygon.wallLineOtherObjsMatMid = new List<string>();
                    polygon.wallLineOtherObjsMatMid.AddRange(polyNode.SelectSingleNode("wallLineOtherObjsMatMid").InnerText.Split(','));
                }

                if (polyNode.SelectSingleNode("wallLineHeights") != null)
                {
                    polygon.wallLineHeights = new List<float>();
                    // Each comma-separated height goes through Utility.ParseFloat, keeping the
                    // saved order.
                    foreach (string strHeight in polyNode.SelectSingleNode("wallLineHeights").InnerText.Split(','))
                    {
                        polygon.wallLineHeights.Add(Utility.ParseFloat(strHeight));
                    }
                }

                if (polyNode.SelectSingleNode("wallLineHeightsOutside") != null)
                {
                    polygon.wallLineHeightsOutside = new List<float>();
                    foreach (string strHeight in polyNode.SelectSingleNode("wallLineHeightsOutside").InnerText.Split(','))
                    {
                        polygon.wallLineHeightsOutside.Add(Utility.ParseFloat(strHeight));
                    }
                }

                if (polyNode.SelectSingleNode("wallLineHeightsOther") != null)
                {
                    polygon.wallLineHeightsOther = new List<float>();
                    foreach (string strHeight in polyNode.SelectSingleNode("wallLineHeightsOther").InnerText.Split(','))
                    {
                        polygon.wallLineHeightsOther.Add(Utility.ParseFloat(strHeight));
                    }
                }

                // Only polygons with at least one vertex reach this list.
                Database.pd.polygons.Add(polygon);
            }
        }

        string models = string.Empty;
        string homeType_m = string.Empty;
        Vector3 centerPoint;
        
        // The flattened furniture string is stored for model loading; the computed center is not
        // used here.
        ParseSceneObjectsXML(doc, out models, out homeType_m, out centerPoint);
        Database.pd.modelAndMatsLoadParam = models;
        Debug.Log(Database.pd.modelAndMatsLoadParam);
        // Success depends only on polygons: a plan with furniture but no rooms returns false,
        // although Database.pd and modelAndMatsLoadParam were already replaced.
        if (Database.pd.polygons.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 填充的圆柱外墙的四个方向的材质
    /// </summary>
    /// <param name="wallOutterObjsMat"></param>
    private void ReplenishCircularMats(List<string> wallOutterObjsMat){
        // Gives every entry the first non-empty material, so all sides of a circular post match.
        // Example: ["", "tile", ""] becomes ["tile", "tile", "tile"], and a list of only empty
        // entries is left unchanged. The list is edited in place.
        string mat = string.Empty;
        foreach (string m in wallOutterObjsMat){
            if (!string.IsNullOrEmpty(m)){
                mat = m;
                break;
            }
        }
        if (!string.IsNullOrEmpty(mat)){
            for (int i = 0; i < wallOutterObjsMat.Count; i++){
                wallOutterObjsMat[i] = mat;
            }
        }
    }

    /// <summary>
    /// 填充的圆柱外墙ID
    /// </summary>
    /// <param name="wallOutterObjsMatMid"></param>
    private void ReplenishCircularMatsMid(List<string> wallOutterObjsMatMid) {
        // Same fill for the mid list: the first non-empty id is copied into every entry, in place,
        // and a list of only empty entries is left as it is.
        string mat = string.Empty;
        foreach (string m in wallOutterObjsMatMid){
            if (!string.IsNullOrEmpty(m)){
                mat = m;
                break;
            }
        }
        if (!string.IsNullOrEmpty(mat)){
            for (int i = 0; i < wallOutterObjsMatMid.Count; i++){
                wallOutterObjsMatMid[i] = mat;
            }
        }
    }

    /// <summary>
    /// Parses "x,y,z;x,y,z" text into points and silently skips entries that do not split into
    /// exactly three parts. Example: "1,2,3;4,5,6;" gives two points, because the trailing empty
    /// entry is dropped, and an empty string gives an empty list.
    /// </summary>
    private List<Vector3> GetVector3List(string s)
    {
        string[] vs = s.Split(';');
        List<Vector3> result = new List<Vector3>();
        for (int i = 0; i < vs.Length; i++)
        {
            string[] xyz = vs[i].Split(',');
            if (xyz.Length == 3)
            {
                float x = Utility.ParseFloat(xyz[0]);
                float y = Utility.ParseFloat(xyz[1]);
                float z = Utility.ParseFloat(xyz[2]);
                result.Add(new Vector3(x, y, z));
            }
        }
        return result;
    }

    /// <summary>
    /// Reads the first two comma-separated values of segmentIndex; extra values are ignored, and
    /// fewer than two throw IndexOutOfRangeException.
    /// </summary>
    private int[] GetIndexs(string s)
    {
        int[] result = new int[2];
        string[] strs = s.Split(',');
        result[0] = (int)Utility.ParseInt(strs[0]);
        result[1] = (int)Utility.ParseInt(strs[1]);
        return result;
    }

    /// <summary>
    /// Reads width, height, thick and rise by position from size text; fewer than four values throw
    /// and extra values are ignored.
    /// </summary>
    private float[] GetSizes(string s)
    {
        float[] result = new float[4];
        string[] strs = s.Split(',');
        result[0] = Utility.ParseFloat(strs[0]);
        result[1] = Utility.ParseFloat(strs[1]);
        result[2] = Utility.ParseFloat(strs[2]);
        result[3] = Utility.ParseFloat(strs[3]);
        return result;
    }

    /// <summary>
    /// 加载门里面默认小模型的数据
    /// </summary>
    /// <param name="field"></param>
    /// <returns></returns>
    public List<DefaultDoorAndWindowData> ParseDefaultDoorWindow(string field)
    {
        // Builds default door and window entries from every settings element whose name is field;
        // config must be set. Each url is expanded through ParseMultiConfigValue, so every
        // '@'-separated address gets the server prefix, and the sizes, icons and direction are
        // required. The mat children give paired lists: each text becomes a material url and its
        // mname attribute the name, with an empty name when the attribute is missing.
        List<DefaultDoorAndWindowData> list = new List<DefaultDoorAndWindowData>();
        XmlNodeList nodelist = config.GetElementsByTagName(field);
        foreach (XmlElement node in nodelist)
        {
            DefaultDoorAndWindowData data = new DefaultDoorAndWindowData();

            data.url = ParseMultiConfigValue(Database.server, node.SelectSingleNode("url").InnerText);
            data.width = Utility.ParseFloat(node.SelectSingleNode("width").InnerText);
            data.height = Utility.ParseFloat(node.SelectSingleNode("height").InnerText);
            data.rise = Utility.ParseFloat(node.SelectSingleNode("rise").InnerText);

            data.iconMatResource = node.SelectSingleNode("iconMatResource").InnerText;
            data.iconNormal = node.SelectSingleNode("iconNormal").InnerText;
            data.iconActive = node.SelectSingleNode("iconActive").InnerText;
            data.iconDrag = node.SelectSingleNode("iconDrag").InnerText;

            data.dirction = (DoorDirction)System.Enum.Parse(typeof(DoorDirction), node.SelectSingleNode("dirction").InnerText);
            data.maturls = new List<string>();
            data.mnames = new List<string>();
            XmlNodeList mats = node.GetElementsByTagName("mat");
            foreach (XmlElement mat in mats)
            {
                data.maturls.Add(mat.InnerText);
                data.mnames.Add(mat.GetAttribute("mname"));
            }

            // Every entry gets the same window shape, a circle centre of (0, 1), and a radius of
            // 0.41, whatever the settings contain.
            data.ws = new WindowShape();
            data.ws.circleCentre = new Vector2(0, 1f);
            data.radius = 0.41f;
            list.Add(data);
        }
        return list;
    }

    /// <summary>
    /// 解析楼梯配置文件
    /// </summary>
    /// <param name="field"></param>
    /// <returns></returns>
    public List<DefaultDoorAndWindowData> ParseDefaultStairs(string field)
    {
        // Reads stair presets. The step group fills url, width, height, length and rise, the base
        // group fills the fields ending in 2, and an optional end group fills those ending in 3.
        // stairsType, roatateAngle and holeRadius are optional, while the icons and dirction are
        // required. Addresses are expanded through ParseMultiConfigValue.
        List<DefaultDoorAndWindowData> list = new List<DefaultDoorAndWindowData>();
        XmlNodeList nodelist = config.GetElementsByTagName(field);
        foreach (XmlElement node in nodelist)
        {
            DefaultDoorAndWindowData data = new DefaultDoorAndWindowData();

            if (node.SelectSingleNode("stairsType") != null)
            {
                data.stairsType = (StairsType)System.Enum.Parse(typeof(StairsType), node.SelectSingleNode("stairsType").InnerText);
            }

            if (node.SelectSingleNode("roatateAngle") != null)
            {
                data.roatateAngle = Utility.ParseFloat(node.SelectSingleNode("roatateAngle").InnerText);
            }

            if (node.SelectSingleNode("holeRadius") != null)
            {
                data.holeRadius = Utility.ParseFloat(node.SelectSingleNode("holeRadius").InnerText);
            }

            // Example: server "srv/" and stepURL "s1@s2" give "srv/s1@srv/s2".
            data.url = ParseMultiConfigValue(Database.server, node.SelectSingleNode("stepURL").InnerText);
            data.width = Utility.ParseFloat(node.SelectSingleNode("stepWidth").InnerText);
            data.height = Utility.ParseFloat(node.SelectSingleNode("stepHeight").InnerText);
            data.length = Utility.ParseFloat(node.SelectSingleNode("stepLength").InnerText);
            data.rise = Utility.ParseFloat(node.SelectSingleNode("stepRise").InnerText);

            data.url2 = ParseMultiConfigValue(Database.server, node.SelectSingleNode("baseURL").InnerText);
            data.width2 = Utility.ParseFloat(node.SelectSingleNode("baseWidth").InnerText);
            data.height2 = Utility.ParseFloat(node.SelectSingleNode("baseHeight").InnerText);
            data.length2 = Utility.ParseFloat(node.SelectSingleNode("baseLength").InnerText);
            data.rise2 = Utility.ParseFloat(node.SelectSingleNode("baseRise").InnerText);

            // endURL marks the end group; when it exists, all four end sizes are required.
            if (node.SelectSingleNode("endURL") != null)
            {
                data.url3 = ParseMultiConfigValue(Database.server, node.SelectSingleNode("endURL").InnerText);
                data.width3 = Utility.ParseFloat(node.SelectSingleNode("endWidth").InnerText);
                data.height3 = Utility.ParseFloat(node.SelectSingleNode("endHeight").InnerText);
                data.length3 = Utility.ParseFloat(node.SelectSingleNode("endLength").InnerText);
                data.rise3 = Utility.ParseFloat(node.SelectSingleNode("endRise").InnerText);
            }
            data.iconMatResource = node.SelectSingleNode("iconMatResource").InnerText;
            data.iconNormal = node.SelectSingleNode("iconNormal").InnerText;
            data.iconActive = node.SelectSingleNode("iconActive").InnerText;
            data.iconDrag = node.SelectSingleNode("iconDrag").InnerText;
            data.dirction = (DoorDirction)System.Enum.Parse(typeof(DoorDirction), node.SelectSingleNode("dirction").InnerText);

            list.Add(data);
        }
        return list;
    }

    /// <summary>
    /// 解析柱子配置文件
    /// </summary>
    /// <param name="field"></param>
    /// <returns></returns>
    public List<DefaultDoorAndWindowData> ParseDefaultPost(string field)
    {
        // Reads post presets. url gets the server prefix only when non-empty; width, length and
        // radius default to 0 when absent; height, rise, type and iconMatResource are required.
        List<DefaultDoorAndWindowData> list = new List<DefaultDoorAndWindowData>();
        XmlNodeList nodelist = config.GetElementsByTagName(field);
        foreach (XmlElement node in nodelist)
        {
            DefaultDoorAndWindowData data = new DefaultDoorAndWindowData();
            data.url = node.SelectSingleNode("url").InnerText;
            if (data.url != string.Empty)
                data.url = Database.server + data.url;
            // A missing element returns null from SelectSingleNode, so the check must come before
            // InnerText is read.
            data.width = node.SelectSingleNode("width") == null ? 0 : Utility.ParseFloat(node.SelectSingleNode("width").InnerText);
            data.height = Utility.ParseFloat(node.SelectSingleNode("height").InnerText);
            data.length = node.SelectSingleNode("length") == null ? 0 : Utility.ParseFloat(node.SelectSingleNode("length").InnerText);
            data.radius = node.SelectSingleNode("radius") == null ? 0 : Utility.ParseFloat(node.SelectSingleNode("radius").InnerText);
            data.rise = Utility.ParseFloat(node.SelectSingleNode("rise").InnerText);
            data.postType = (PostType)System.Enum.Parse(typeof(PostType), node.SelectSingleNode("type").InnerText);
            data.iconMatResource = node.SelectSingleNode("iconMatResource").InnerText;
            // Circular posts ignore the configured icon and sizes and use fixed values: radius
            // 0.25, width and length 0.5 (twice the radius), and height 2.6.
            if (data.postType == PostType.Circular)
            {
                data.iconMatResource = "Materials/PostCircularleMaterial";
                data.radius = 0.25f;
                data.width = 0.5f;
                data.height = 2.6f;
                data.length = 0.5f;
            }
            list.Add(data);
        }
        return list;
    }
}
