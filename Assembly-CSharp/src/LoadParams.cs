/*
 * Turns a parsed key-value command into a LoadParams record describing one object to place, or a
 * batch of objects. Per-object settings arrive as lists, and the first entry of each list also
 * fills the matching single field. It also formats short "object=(...)" info strings about loaded
 * or selected objects. Copy makes a new record through reflection, duplicating some list fields
 * and skipping material lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using HomeTypeCore;

/// <summary>
/// Holds every setting for placing one object. The plural List fields carry the per-object values
/// for a batch, and the singular fields hold the first of those values.
/// </summary>
public class LoadParams {
    public string productId;
    public string mid;
    public string url;
    public string purl;
    public string createTime;
    public Vector3 position;
    public Vector3 scale;
    public Quaternion rotation;
    public string md5;
    public bool replace;
    public List<string> characterPQ;
    public List<string> lights;
    public List<MaterialParams> asynParams;
    public List<MaterialParams> submats;
    public string type;
    public string scene;
    public string title;
    public FurnitureAnimType animType;
    public LayerName objLayer;
    public List<MaterialParams> mixPrams;
    public Vector3 size;
    public string homeId;
    public string wallName;
    public DoorDirction direction;
    public HoleType holeType;
    public string iconMatResource;
    public string ceilingName;
    public Vector3 offsetPosition;
    public Quaternion offsetRotation;
    public bool update;
    public List<Vector3> planeVertices;
    public int oldId;
    public int createType;
    public string adhere;
    public float value;
    public string posFlag;
    public string modelFlag;
    public string speed;
    public int atBuildLayer;
    public float centerPosition;
    public string lpmd5;

    //批量加载新增加字段
    public List<Vector3> positionList;
    public List<Vector3> scaleList;
    public List<Quaternion> rotationList;
    public List<string> adhereList;
    public List<int> atBuildLayerList;
    public List<DoorDirction> directionList;
    public List<string> lpmd5List;
    public int loadNumber;

    public int parentId;
    public int objectId;
    public List<int> objectIdList;

    /// <summary>
    /// Most keys are read only when they carry exactly one value; otherwise the field falls back to
    /// a default. Example: "position" with two entries has Count 2, so positionList becomes {
    /// defaultp }. Malformed numbers or enum names throw from int.Parse or Enum.Parse. Every field
    /// up to the mid/url check is parsed even when the method then returns null.
    /// </summary>
    public static LoadParams Parse(Dictionary<string, List<string>> keyValue, Vector3 defaultp, Quaternion defaultq, Vector3 defaults) {
        LoadParams lp = new LoadParams();

        // If loadNumber is absent, the record counts as one object.
        lp.loadNumber = keyValue.ContainsKey("loadNumber") && keyValue["loadNumber"].Count == 1 ? int.Parse(keyValue["loadNumber"][0]) : 1;
        lp.productId = keyValue.ContainsKey("productId") && keyValue["productId"].Count == 1 ? keyValue["productId"][0] : string.Empty;
        lp.mid = keyValue.ContainsKey("mid") && keyValue["mid"].Count == 1 ? keyValue["mid"][0] : string.Empty;
        lp.url = keyValue.ContainsKey("url") && keyValue["url"].Count == 1 ? keyValue["url"][0] : string.Empty;
        lp.createTime = keyValue.ContainsKey("createTime") && keyValue["createTime"].Count == 1 ? keyValue["createTime"][0] : string.Empty;
        lp.replace = keyValue.ContainsKey("replace") && keyValue["replace"].Count == 1 ? Utility.ParseBool(keyValue["replace"][0]) : false;
        // character and light keep all their values, not just the first one, and the record holds
        // the dictionary's own list.
        lp.characterPQ = keyValue.ContainsKey("character") ? keyValue["character"] : null;
        lp.lights = keyValue.ContainsKey("light") ? keyValue["light"] : null;
        lp.type = keyValue.ContainsKey("type") && keyValue["type"].Count == 1 ? keyValue["type"][0] : string.Empty;
        lp.scene = keyValue.ContainsKey("scene") && keyValue["scene"].Count == 1 ? keyValue["scene"][0] : string.Empty;
        lp.animType = keyValue.ContainsKey("animType") && keyValue["animType"].Count == 1 ? (FurnitureAnimType)Enum.Parse(typeof(FurnitureAnimType), keyValue["animType"][0]) : FurnitureAnimType.NONE;
        lp.objLayer = keyValue.ContainsKey("objLayer") && keyValue["objLayer"].Count == 1 ? (LayerName)Enum.Parse(typeof(LayerName), keyValue["objLayer"][0]) : LayerName.up;
        lp.title = keyValue.ContainsKey("title") && keyValue["title"].Count == 1 ? keyValue["title"][0] : string.Empty;
        lp.homeId = keyValue.ContainsKey("homeId") && keyValue["homeId"].Count == 1 ? keyValue["homeId"][0] : string.Empty;
        lp.wallName = keyValue.ContainsKey("wallName") && keyValue["wallName"].Count == 1 ? keyValue["wallName"][0] : string.Empty;
        lp.ceilingName = keyValue.ContainsKey("ceilingName") && keyValue["ceilingName"].Count == 1 ? keyValue["ceilingName"][0] : string.Empty;
        // A missing size falls back to defaultp, the same default used for position.
        lp.size = keyValue.ContainsKey("size") && keyValue["size"].Count == 1 ? Utility.ParseVector<Vector3>(keyValue["size"][0]) : defaultp;
        lp.holeType = keyValue.ContainsKey("holeType") && keyValue["holeType"].Count == 1 ? (HoleType)Enum.Parse(typeof(HoleType), keyValue["holeType"][0]) : HoleType.NoCompare;
        lp.iconMatResource = keyValue.ContainsKey("iconMatResource") && keyValue["iconMatResource"].Count == 1 ? keyValue["iconMatResource"][0] : string.Empty;
        lp.offsetPosition = keyValue.ContainsKey("offsetPosition") && keyValue["offsetPosition"].Count == 1 ? Utility.ParseVector<Vector3>(keyValue["offsetPosition"][0]) : Vector3.zero;
        lp.offsetRotation = keyValue.ContainsKey("offsetRotation") && keyValue["offsetRotation"].Count == 1 ? Utility.ParseRotation(keyValue["offsetRotation"][0]) : Quaternion.identity;
        lp.update = keyValue.ContainsKey("update") && keyValue["update"].Count == 1 ? Utility.ParseBool(keyValue["update"][0]) : false;
        lp.value = keyValue.ContainsKey("value") && keyValue["value"].Count == 1 ? Utility.ParseFloat(keyValue["value"][0]) : 0;
        lp.posFlag = keyValue.ContainsKey("posFlag") && keyValue["posFlag"].Count == 1 ? keyValue["posFlag"][0] : string.Empty;
        lp.speed = keyValue.ContainsKey("speed") && keyValue["speed"].Count == 1 ? keyValue["speed"][0] : string.Empty;
        lp.modelFlag = keyValue.ContainsKey("modelFlag") && keyValue["modelFlag"].Count == 1 ? keyValue["modelFlag"][0] : string.Empty;
        lp.planeVertices = keyValue.ContainsKey("planeVertices") && keyValue["planeVertices"].Count == 1 ? Utility.GetVector3List(keyValue["planeVertices"][0], '|') : null;
        lp.centerPosition = keyValue.ContainsKey("centerPosition") && keyValue["centerPosition"].Count == 1 ? Utility.ParseFloat(keyValue["centerPosition"][0]) : 0;
        lp.oldId = keyValue.ContainsKey("oldId") && keyValue["oldId"].Count == 1 ? int.Parse(keyValue["oldId"][0]) : 0;
        lp.createType = keyValue.ContainsKey("createType") && keyValue["createType"].Count == 1 ? int.Parse(keyValue["createType"][0]) : 0;
        lp.parentId = keyValue.ContainsKey("parentId") && keyValue["parentId"].Count == 1 ? int.Parse(keyValue["parentId"][0]) : 0;

        //新增加读取集合
        lp.directionList = keyValue.ContainsKey("dirction") && keyValue["dirction"].Count == 1 ? Utility.ParseDoorDirctionList(keyValue["dirction"][0]) : new List<DoorDirction>() { DoorDirction.NONE };
        lp.adhereList = keyValue.ContainsKey("adhere") && keyValue["adhere"].Count == 1 ? Utility.ParseStringList(keyValue["adhere"][0]) : null;
        lp.atBuildLayerList = keyValue.ContainsKey("atBuildLayer") && keyValue["atBuildLayer"].Count == 1 ? Utility.ParseAtBuildLayerList(keyValue["atBuildLayer"][0]) : null;
        lp.lpmd5List = keyValue.ContainsKey("lpmd5") && keyValue["lpmd5"].Count == 1 ? Utility.ParseStringList(keyValue["lpmd5"][0]) : null;
        // objectId values are parsed with the same helper as atBuildLayer, into a list of ints.
        lp.objectIdList = keyValue.ContainsKey("objectId") && keyValue["objectId"].Count == 1 ? Utility.ParseAtBuildLayerList(keyValue["objectId"][0]) : null;

        // The result is non-null only when both mid and url are non-empty. Position, rotation,
        // scale, md5 and materials are set only on that path.
        if (lp.mid != string.Empty && lp.url != string.Empty) {
            lp.positionList = keyValue.ContainsKey("position") && keyValue["position"].Count == 1 ? Utility.ParseVectorList(keyValue["position"][0]) : new List<Vector3> { defaultp };
            lp.rotationList = keyValue.ContainsKey("rotation") && keyValue["rotation"].Count == 1 ? Utility.ParseQuaternionList(keyValue["rotation"][0]) : new List<Quaternion> { defaultq };
            lp.scaleList = keyValue.ContainsKey("scale") && keyValue["scale"].Count == 1 ? Utility.ParseVectorList(keyValue["scale"][0]) : new List<Vector3> { defaults };
            // The hash input is url followed directly by scene. So url "a" with scene "" hashes
            // the same as url "" with scene "a".
            lp.md5 = Utility.MD5Encrypt(lp.url + lp.scene);

            if (keyValue.ContainsKey("asyn")) {
                lp.asynParams = Utility.ParseMaterialParam(keyValue["asyn"]);
            }
            if (keyValue.ContainsKey("submat")) {
                lp.submats = Utility.ParseMaterialParam(keyValue["submat"]);
            }
            // The mixed material list is built only if asyn or submat was given; otherwise
            // mixPrams stays null.
            if (lp.asynParams != null || lp.submats != null) {
                lp.mixPrams = MaterialParams.GetMixMaterialParamList(lp.asynParams, lp.submats);
            }

            MaterialParams.PrintList(lp.mixPrams);

            // Each singular field takes entry 0 of its list, which describes the first object in a
            // batch. Optional lists that are null give empty-string or 0 defaults.
            lp.direction = lp.directionList[0];
            lp.adhere = lp.adhereList != null ? lp.adhereList[0] : string.Empty;
            lp.atBuildLayer = lp.atBuildLayerList != null ? lp.atBuildLayerList[0] : 0;
            lp.lpmd5 = lp.lpmd5List != null ? lp.lpmd5List[0] : string.Empty;
            lp.position = lp.positionList[0];
            lp.rotation = lp.rotationList[0];
            lp.scale = lp.scaleList[0];
            lp.objectId = lp.objectIdList != null ? lp.objectIdList[0] : 0;
            return lp;
        }
        return null;
    }

    /// <summary>
    /// With an ObjectData on the container, a container with mid "a", url "b" and 3 children gives
    /// "object=(mid=a;url=b;count=3)". Without one, the result is "object=()".
    /// </summary>
    public static string GetObjectInfoString(GameObject container) {
        List<string> tmp = new List<string>();
        ObjectData od = container.GetComponent<ObjectData>();
        if (od != null) {
            tmp.Add("mid=" + od.lp.mid);
            tmp.Add("url=" + od.lp.url);
            tmp.Add("count=" + container.transform.childCount);
        }

        return "object=(" + string.Join(";", tmp.ToArray()) + ")";
    }

    /// <summary>
    /// Each entry joins with ";", the same separator used inside each "object=(...)" part. The
    /// parentheses are what keep the objects apart.
    /// </summary>
    public static string GetObjectInfoString(List<SelectedObject> list, CameraName name) {
        List<string> tmp = new List<string>();
        foreach (SelectedObject so in list) {
            tmp.Add(GetObjectInfoString(so, name));
        }

        return "Selected=" + string.Join(";", tmp.ToArray());
    }

    /// <summary>
    /// Reads ObjectData from the container without a null check, so the container must carry that
    /// component. Sub-names join with commas.
    /// </summary>
    public static string GetObjectInfoString(SelectedObject so, CameraName name) {
        List<string> tmp = new List<string>();
        ObjectData od = so.container.GetComponent<ObjectData>();
        tmp.Add("camera=" + name.ToString());
        tmp.Add("mid=" + od.lp.mid);
        tmp.Add("url=" + od.lp.url);
        tmp.Add("model=" + so.model.name);
        tmp.Add("subname=" + string.Join(",", so.subNameList.ToArray()));

        return "object=(" + string.Join(";", tmp.ToArray()) + ")";
    }

    /// <summary>
    /// Walks every public instance field. Vector3 and string lists go through Utility copy helpers.
    /// MaterialParams lists are skipped, so asynParams, submats and mixPrams stay null in the copy.
    /// Every other value is assigned as is: structs and strings by value, while lists of
    /// Quaternion, int and DoorDirction are the same instances as in the source.
    /// </summary>
    public static LoadParams Copy(LoadParams lp) {
        if (lp == null) {
            return null;
        }

        LoadParams newLp = new LoadParams ();

        System.Reflection.FieldInfo[] fieldsInfo = lp.GetType ().GetFields ();
        foreach (System.Reflection.FieldInfo fi in fieldsInfo) {
            object tmpValue = fi.GetValue (lp);
            // Null fields are skipped, which leaves the new record's default of null.
            if (tmpValue == null) {
                continue;
            }

            if (tmpValue.GetType () == typeof(List<Vector3>)) {
                newLp.GetType ().GetField (fi.Name).SetValue (newLp, Utility.CopyVectorList ((List<Vector3>)tmpValue));
            } else if (tmpValue.GetType () == typeof(List<string>)) {
                newLp.GetType ().GetField (fi.Name).SetValue (newLp, Utility.CopyStringList ((List<string>)tmpValue));
            } else if (tmpValue.GetType () == typeof(List<MaterialParams>)) {
                continue;
            } else {
                newLp.GetType ().GetField (fi.Name).SetValue (newLp, tmpValue);
            }
        }
        return newLp;
    }
}
