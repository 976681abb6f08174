/*
 * Builds and compacts the BatchLoad command text that lists the lights, doors, windows, sky
 * windows and stair parts to place. CreateLoadDWParam walks the polygons together with a parallel
 * m3ds list. It emits one content=(...) entry per object, whose world position is lifted by the
 * storey offset and any staggered height, then appends Database.pd.modelAndMatsLoadParam.
 * MergeContent folds entries that share a url into one entry, joins their per-instance fields with
 * '&' and counts them in loadNumber. The Parse*List helpers split those '&' lists back into typed
 * values.
 */
using HomeTypeCore;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using UnityEngine;

public static partial class Utility {

    /// <summary>
    /// polygons and m3ds are read in step. index advances only at the end of the loop body, so
    /// balcony and post polygons, which continue early, read m3ds[index] for their lights but do
    /// not consume an entry. Each hole's lpmd5 is written back into its HoleData as a side effect.
    /// </summary>
    public static string CreateLoadDWParam(List<Polygon> polygons, List<Model3D> m3ds) {
        string command = string.Empty;
        // Every entry carries this fixed createTime text.
        string createTime = ";createTime=2014-01-01 12:12:00";
        int index = 0;
        foreach (Polygon p in polygons) {
            // Storey offset for this polygon, taken from the heights in Database.layerHeights.
            Vector3 offsetBuider = GetBuilderUpOffset(p.buildLayer, Database.layerHeights);

            // 记录阳光信息
            if (p.defaultLight != string.Empty && p.lightPos != null && p.lightPos.Count > 0) {
                for (int i = 0; i < p.lightPos.Count; i++) {
                    // 错层阳光只查询所处墙面(独自设计墙? 组合墙?)
                    float sh = 0;
                    // Lift for light i: the model's staggered height when the whole model is
                    // staggered. Otherwise it is the height of sub-polygon i when that sub is
                    // staggered, with the light index doubling as the sub index. Heights are
                    // divided by 100, so 30 lifts the light by 0.3 along world up.
                    if (m3ds[index].isStaggered) {
                        sh = m3ds[index].staggeredHeight / 100.0f;
                    } else if (p.subvs != null && p.isSubStaggered != null && p.subStaggeredHeight != null
                    && i < p.isSubStaggered.Count && i < p.subStaggeredHeight.Count) {
                        sh = p.isSubStaggered[i] ? p.subStaggeredHeight[i] / 100.0f : 0.0f;
                    }

                    string pos = HomeTypeCore.Utility.Vector3ToString(p.lightPos[i] + offsetBuider + Vector3.up * sh, Database.floatPrecision);
                    string rotation = QuaternionToComponentString(p.lightRotation[i], Database.floatPrecision);
                    // Lights attach to the polygon's ceiling and read lightID, lightRotation and
                    // lightPos at the same index, so those lists must be at least as long as
                    // lightPos.
                    command += "content=(mid=" + p.lightID[i] + ";url=" + p.defaultLight + createTime
                    + ";position=" + pos
                    + ";rotation=" + rotation
                    + ";scale=1.0000,1.0000,1.0000"
                    + ";atBuildLayer=" + p.buildLayer
                    + ";adhere=" + "HomeRoot_" + p.id + "@ceiling"
                    + ");";
                }
            }

            // 阳台不存储地毯
            if (p.isBalcony) {
                continue;
            }

            // 柱子不存储地毯
            if (p.isPost) {
                continue;
            }

            foreach (HoleData h in p.holes) {
                float sh = 0;
                // A hole is lifted by the model's staggered height or, failing that, by the
                // staggeredLines entry for its wall edge "index0,index1"; no entry means no lift.
                if (m3ds[index].isStaggered) {
                    sh = m3ds[index].staggeredHeight / 100.0f;
                } else {
                    string lines = h.index0 + "," + h.index1;
                    if (m3ds[index].staggeredLines.ContainsKey(lines)) {
                        sh = m3ds[index].staggeredLines[lines] / 100.0f;
                    }
                }
                Vector3 p2 = h.worldCenter + offsetBuider + Vector3.up * sh;
                string pos = HomeTypeCore.Utility.Vector3ToString(p2, Database.floatPrecision);
                string rotation = QuaternionToComponentString(h.worldRotation, Database.floatPrecision);
                command += "content=(animType=" + h.animType.ToString() + ";objLayer=" + h.setLayer.ToString() + ";mid=" + h.mid
                + ";url=" + h.modelurl + createTime
                + ";position=" + pos
                + ";rotation=" + rotation
                + ";atBuildLayer=" + p.buildLayer
                + ";holeType=" + h.type.ToString()
                + ";objectId=" + h.modelId;
                string adhere = string.Empty;
                // Doors and windows adhere to the inner wall of their edge, named in the outline's walk
                // order whichever way the hole runs (ReBuild may reverse the outline), a name that
                // FindWallObject and ResolveAdhereIndex parse, and sky windows adhere to their
                // ceiling sub. Other hole types get no adhere, size or icon fields and are hashed
                // with an empty adhere.
                if (h.type == HoleType.HT_Door || h.type == HoleType.HT_Window) {
                    adhere = "HomeRoot_" + p.id + "@True_wall_inner_" + (h.index1 == (h.index0 + 1) % p.vs.Count ? h.index0 + "," + h.index1 : h.index1 + "," + h.index0);
                    command += ";adhere=" + adhere;
                    command += ";size=" + h.width + "," + h.height + "," + h.rise;
                    command += ";iconMatResource=" + h.iconMatResource;
                    command += ";dirction=" + h.doorDirction;
                    if (h.ws != null) {
                        command += ";centerPosition=" + h.ws.circleCentre.y.ToString(Database.floatPrecision);
                    }
                } else if (h.type == HoleType.HT_Sky) {
                    adhere = "HomeRoot_" + p.id + "@True_ceilingSub_" + h.ceilingIndex;
                    command += ";adhere=" + adhere;
                    command += ";size=" + h.width + "," + h.height + "," + h.rise;
                    command += ";iconMatResource=" + h.iconMatResource;
                    command += ";dirction=" + h.doorDirction;
                }

                // 失败测试,非所有多余属性都可删除
                h.lpmd5 = GetLPMd5(p2, h.worldRotation, adhere);
                // The hash comes from the lifted position p2, the rotation and the adhere just
                // built, and is stored on the hole so FindHoleWithLpmd5 can later match the loaded
                // object back to it.
                command += ";lpmd5=" + h.lpmd5;

                // 分割就必需的
                if (h.maturls != null) {
                    // Each split material becomes a nested submat=(...) block; mnames must be at
                    // least as long as maturls.
                    for (int i = 0; i < h.maturls.Count; i++) {
                        command += ";submat=(maturl=" + h.maturls[i] + ";name=" + h.mnames[i] + ";)";
                    }
                }

                command += ");";
            }

            if (p.stairsData != null) {
                foreach (StairsData sData in p.stairsData) {
                    // The stair base turns rectRotation degrees about world up, and every step and
                    // fence offset is rotated by this base rotation.
                    Quaternion qBase = Quaternion.AngleAxis(sData.rectRotation, Vector3.up);

                    string pos = HomeTypeCore.Utility.Vector3ToString(sData.worldCenter + offsetBuider, Database.floatPrecision);
                    string rotation = QuaternionToComponentString(qBase, Database.floatPrecision);
                    command += "content=(objLayer=" + sData.setLayer.ToString() + ";mid=" + sData.baseMid
                    + ";url=" + sData.baseModelurl + createTime
                    + ";holeType=" + HoleType.HT_Stairs.ToString()
                    + ";position=" + pos
                    + ";rotation=" + rotation
                    + ";atBuildLayer=" + p.buildLayer
                    + ";adhere=" + "HomeRoot_" + p.id + "@room"
                    + ");";

                    for (int i = 0; i < sData.tilingNum; i++) {
                        // Step i turns by roatateAngle*(i+1) on top of the base and sits at (0,
                        // baseRise + i*stepRise, baseLength + i*stepLength) in the base frame.
                        // With baseRise 0.2, stepRise 0.18, baseLength 0.5 and stepLength 0.25,
                        // step 2 sits at (0, 0.56, 1.0) before rotation.
                        Quaternion q = Quaternion.AngleAxis(sData.roatateAngle * (i + 1), Vector3.up) * qBase;
                        Vector3 v23 = new Vector3(0, sData.baseRise + i * sData.stepRise, i * sData.stepLength) + Vector3.forward * sData.baseLength;
                        v23 = qBase * v23;

                        pos = HomeTypeCore.Utility.Vector3ToString(sData.worldCenter + offsetBuider + v23, Database.floatPrecision);
                        rotation = QuaternionToComponentString(q, Database.floatPrecision);
                        command += "content=(objLayer=" + sData.setLayer.ToString() + ";mid=" + sData.stepMid
                        + ";url=" + sData.stepModelurl + createTime
                        + ";holeType=" + HoleType.HT_Stairs.ToString()
                        + ";position=" + pos
                        + ";rotation=" + rotation
                        + ";atBuildLayer=" + p.buildLayer
                        + ";adhere=" + "HomeRoot_" + p.id + "@room"
                        + ");";
                    }

                    if (!string.IsNullOrEmpty(sData.fenceModelurl)) {
                        // The fence takes the slot one past the last step, index tilingNum, with
                        // the same placement formula.
                        int index2 = sData.tilingNum;
                        Quaternion q = Quaternion.AngleAxis(sData.roatateAngle * (index2 + 1), Vector3.up) * qBase;
                        Vector3 v23 = new Vector3(0, sData.baseRise + index2 * sData.stepRise, index2 * sData.stepLength) + Vector3.forward * sData.baseLength;
                        v23 = qBase * v23;

                        pos = HomeTypeCore.Utility.Vector3ToString(sData.worldCenter + offsetBuider + v23, Database.floatPrecision);
                        rotation = QuaternionToComponentString(q, Database.floatPrecision);
                        command += "content=(objLayer=" + sData.setLayer.ToString() + ";mid=" + sData.fenceMid
                        + ";url=" + sData.fenceModelurl + createTime
                        + ";holeType=" + HoleType.HT_Stairs.ToString()
                        + ";position=" + pos
                        + ";rotation=" + rotation
                        + ";atBuildLayer=" + p.buildLayer
                        + ";adhere=" + "HomeRoot_" + p.id + "@room"
                        + ");";
                    }
                }
            }

            index++;
        }
        // Model and material load entries held in Database.pd follow the generated ones.
        command += Database.pd.modelAndMatsLoadParam;
        return command;
    }

    /// <summary>
    /// Groups BatchLoad content entries by url. The first entry for a url supplies every field and
    /// its submat list. Later entries only append "&amp;value" to position, rotation, scale,
    /// atBuildLayer, adhere, dirction, lpmd5 and objectId, and each raises the count written as
    /// loadNumber. Two doors sharing a url thus become one entry with position=a&amp;b and
    /// loadNumber=2, with their other fields taken from the first door. Entries without exactly one
    /// url are dropped, and input that is not a BatchLoad command yields just the header.
    /// </summary>
    public static string MergeContent(string command) {
        Dictionary<string, List<string>> dic = HomeTypeCore.Utility.ParseKeyValueRegex(command);
        // 根据url合并用
        Dictionary<string, Dictionary<string, string>> url2parma = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, int> url2length = new Dictionary<string, int>();
        Dictionary<string, List<string>> url2submat = new Dictionary<string, List<string>>();

        // 遍历键值对商品
        if (dic.ContainsKey(KeyName.command) && dic[KeyName.command][0] == KeyName.BatchLoad && dic.ContainsKey(KeyName.content)) {
            foreach (string str in dic[KeyName.content]) {
                Dictionary<string, List<string>> subDic = HomeTypeCore.Utility.ParseKeyValueRegex(str);
                string key = subDic.ContainsKey(KeyName.url) && subDic[KeyName.url].Count == 1
                    ? subDic[KeyName.url][0] : string.Empty;
                if (string.IsNullOrEmpty(key)) { continue; }
                // 添加url2parma元素
                if (!url2parma.ContainsKey(key)) {
                    Dictionary<string, string> dicValue = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, List<string>> pairs in subDic) {
                        if (pairs.Key == KeyName.submat) {
                            url2submat.Add(key, pairs.Value);
                        } else {
                            dicValue.Add(pairs.Key, pairs.Value[0]);
                        }
                    }
                    url2parma.Add(key, dicValue);
                    url2length.Add(key, 1);
                } else {
                    // 更新url2parma元素
                    foreach (KeyValuePair<string, List<string>> pairs in subDic) {
                        if (pairs.Key == KeyName.position || pairs.Key == KeyName.rotation || pairs.Key == KeyName.scale || pairs.Key == KeyName.atBuildLayer || pairs.Key == KeyName.adhere || pairs.Key == KeyName.dirction || pairs.Key == KeyName.lpmd5 || pairs.Key == "objectId") {
                            // Appending needs the key to exist from the first entry of that url.
                            // Values keep entry order, and the Parse*List helpers rely on that
                            // order to keep one instance's fields aligned across the lists.
                            url2parma[key][pairs.Key] += ("&" + pairs.Value[0]);
                        } 
                    }
                    url2length[key]++;
                }
            }
        }

        // 遍历键值对url2length
        string result = "command=BatchLoad;";
        foreach (KeyValuePair<string, Dictionary<string, string>> pair in url2parma) {
            result += "content=(";
            // 遍历键值对url2parma
            foreach (KeyValuePair<string, string> pairs in pair.Value) {
                result += pairs.Key + "=" + pairs.Value + ";";
            }
            // 如果当前键位有submat加载属性
            if (url2submat.ContainsKey(pair.Key)) {
                foreach (string submats in url2submat[pair.Key]) {
                    result += "submat=(" + submats + ");";
                }
            }
            result += "loadNumber=" + url2length[pair.Key] + ");";
        }
        return result;
    }

    /// <summary>
    /// Variant of MergeContent that leaves objectId unmerged. It pools the submat blocks of all
    /// urls into one list and writes that list into every merged entry.
    /// </summary>
    public static string MergeContent__(string command) {
        Dictionary<string, List<string>> dic = HomeTypeCore.Utility.ParseKeyValueRegex(command);
        // 根据url合并用
        Dictionary<string, Dictionary<string, string>> url2parma = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, int> url2length = new Dictionary<string, int>();
        List<string> submatsValue = new List<string>();

        // 遍历键值对商品
        if (dic.ContainsKey(KeyName.command) && dic[KeyName.command][0] == KeyName.BatchLoad && dic.ContainsKey(KeyName.content)) {
            foreach (string str in dic[KeyName.content]) {
                Dictionary<string, List<string>> subDic = HomeTypeCore.Utility.ParseKeyValueRegex(str);
                string key = subDic.ContainsKey(KeyName.url) && subDic[KeyName.url].Count == 1
                    ? subDic[KeyName.url][0] : string.Empty;
                if (string.IsNullOrEmpty(key)) { continue; }
                // 添加url2parma元素
                if (!url2parma.ContainsKey(key)) {
                    Dictionary<string, string> dicValue = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, List<string>> pairs in subDic) {
                        if (pairs.Key == KeyName.submat) {
                            submatsValue.AddRange(pairs.Value);
                        } else {
                            dicValue.Add(pairs.Key, pairs.Value[0]);
                        }
                    }
                    url2parma.Add(key, dicValue);
                    url2length.Add(key, 1);
                } else {
                    // 更新url2parma元素
                    foreach (KeyValuePair<string, List<string>> pairs in subDic) {
                        if (pairs.Key == KeyName.position || pairs.Key == KeyName.rotation || pairs.Key == KeyName.scale || pairs.Key == KeyName.atBuildLayer || pairs.Key == KeyName.adhere || pairs.Key == KeyName.dirction || pairs.Key == KeyName.lpmd5) {
                            url2parma[key][pairs.Key] += ("&" + pairs.Value[0]);
                        }
                    }
                    url2length[key]++;
                }
            }
        }

        // 遍历键值对url2length
        string result = "command=BatchLoad;";
        foreach (KeyValuePair<string, Dictionary<string, string>> pair in url2parma) {
            result += "content=(";
            // 遍历键值对url2parma
            foreach (KeyValuePair<string, string> pairs in pair.Value) {
                result += pairs.Key + "=" + pairs.Value + ";";
            }
            foreach (string key in submatsValue) {
                result += "submat=(" + key + ");";
            }
            result += "loadNumber=" + url2length[pair.Key] + ");";
        }
        return result;
    }

    /// <summary>
    /// Splits on '&amp;' and parses each part as a DoorDirction; a part that is neither a member
    /// name nor a number throws.
    /// </summary>
    public static List<DoorDirction> ParseDoorDirctionList(string s) {
        List<DoorDirction> list = new List<DoorDirction>();
        string[] arr = s.Split('&');
        foreach (string str in arr) {
            list.Add((DoorDirction)Enum.Parse(typeof(DoorDirction), str));
        }
        return list;
    }

    public static List<string> ParseStringList(string s) {
        List<string> list = new List<string>();
        string[] arr = s.Split('&');
        list.AddRange(arr);
        return list;
    }

    /// <summary>
    /// int.Parse throws on any empty or non-numeric part.
    /// </summary>
    public static List<int> ParseAtBuildLayerList(string s) {
        List<int> list = new List<int>();
        string[] arr = s.Split('&');
        foreach (string str in arr) {
            list.Add(int.Parse(str));
        }
        return list;
    }

    /// <summary>
    /// Each '&amp;' part is one position as CreateLoadDWParam wrote it; HomeTypeCore does the
    /// parsing.
    /// </summary>
    public static List<Vector3> ParseVectorList(string s) {
        List<Vector3> list = new List<Vector3>();
        string[] arr = s.Split('&');
        foreach (string str in arr) {
            list.Add(HomeTypeCore.Utility.ParseVector<Vector3>(str));
        }
        return list;
    }

    public static List<Quaternion> ParseQuaternionList(string s) {
        List<Quaternion> list = new List<Quaternion>();
        string[] arr = s.Split('&');
        foreach (string str in arr) {
            list.Add(HomeTypeCore.Utility.ParseRotation(str));
        }
        return list;
    }
}
