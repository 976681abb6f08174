/*
 * Places doors and skylights and changes foot height in response to incoming commands. Each
 * handler parses the incoming dictionary into LoadParams, looks up the Model3D whose name equals
 * homeId, and asks that model to cut or adjust the opening. For doors and skylights, a coroutine
 * then builds a BatchLoad command string at the end of the frame and sends it through sendComm, so
 * the matching model gets loaded at the computed position. Staggered floors add a vertical lift
 * equal to a stored height divided by 100.
 */
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class ModifyHomeManager : MonoBehaviour {
    public SignalSends sendComm;
    public CameraViewController viewController;

    public void PUTDOOR(object obj) {
        LoadParams lp = LoadParams.Parse(obj as Dictionary<string, List<string>>, Vector3.zero, Quaternion.identity, Vector3.one);
        // A door needs both a home and a wall name; the skylight handler below checks only homeId.
        if (lp.homeId != string.Empty && lp.wallName != string.Empty) {
            Model3D m3d = Utility.FindModel3DWithName(viewController.model3ds, lp.homeId);
            if (m3d != null) {
                HoleData hd = m3d.ModifyDoor(lp);
                if (hd != null) {
                    float s = 0;
                    // A model-wide staggered height applies to every door; otherwise only walls
                    // listed in staggeredLines get a lift.
                    if (m3d.isStaggered)
                        s = m3d.staggeredHeight / 100;
                    else {
                        // The key is the hole's wall index pair joined by a comma, the same form
                        // staggeredLines is keyed by.
                        string k = hd.index0 + "," + hd.index1;
                        if (m3d.staggeredLines.ContainsKey(k)) {
                            s = m3d.staggeredLines[k] / 100;
                        }
                    }
                    // Nothing is sent when the model is not found or ModifyDoor returns null.
                    StartCoroutine(LoadModel(hd, m3d.layerOffset, lp, s));
                }
            }
        }
    }

    IEnumerator LoadModel(HoleData hd, Vector3 layerOffset, LoadParams lp,float staggered) {
        // The command is built and sent only after the frame that cut the hole has finished.
        yield return new WaitForEndOfFrame();
        // The sent position is the hole's world center, shifted by the floor's layer offset and
        // lifted by the staggered amount.
        string pos = HomeTypeCore.Utility.Vector3ToString(hd.worldCenter + layerOffset + Vector3.up * staggered, Database.floatPrecision);
        string rota = Utility.QuaternionToComponentString(hd.worldRotation, Database.floatPrecision);
        string size = HomeTypeCore.Utility.Vector3ToString(lp.size, Database.floatPrecision);
        // The hash of position, rotation and adhere is stored on the hole and also sent in the
        // command, so the loaded object and its hole carry the same lpmd5.
        string md5 = Utility.GetLPMd5(pos, rota, lp.adhere);
        hd.lpmd5 = md5;
        string command = "command=BatchLoad;";
        // animType, objLayer, mid and url come from the hole data; everything else comes from the
        // parsed params.
        command += "content=(animType=" + hd.animType.ToString() + ";objLayer=" + hd.setLayer.ToString() +
            ";mid=" + hd.mid + ";adhere =" + lp.adhere + ";holeType=" + lp.holeType + ";size=" + size +
            ";wallName=" + lp.wallName + ";centerPosition=" + lp.centerPosition + ";iconMatResource=" +
            lp.iconMatResource + ";dirction=" + lp.direction + ";url=" + hd.modelurl + ";position=" + pos +
            ";rotation=" + rota + ";atBuildLayer=" + lp.atBuildLayer + ";lpmd5=" + md5 + ");";
        // With no sender set, the hash is still stored on the hole but no command goes out.
        if (sendComm != null)
            sendComm.SendSigna(this, command);
    }

    public void PUTWINDOW(object obj) {
    }
    
    /// <summary>
    /// Only forwards the params to the model; no load command is sent.
    /// </summary>
    public void MODIFYFOOTLINE(object obj) {
        LoadParams lp = LoadParams.Parse(obj as Dictionary<string, List<string>>, Vector3.zero, Quaternion.identity, Vector3.one);
        if (lp.homeId != string.Empty) {
            Model3D m3d = Utility.FindModel3DWithName(viewController.model3ds, lp.homeId);
            if (m3d != null) {
                m3d.ModifyFootHeight(lp);
            }
        }
    }

    public void PUTSKYWINDOW(object obj) {
        LoadParams lp = LoadParams.Parse(obj as Dictionary<string, List<string>>, Vector3.zero, Quaternion.identity, Vector3.one);
        if (lp.homeId != string.Empty) {
            Model3D m3d = Utility.FindModel3DWithName(viewController.model3ds, lp.homeId);
            if (m3d != null) {
                HoleData hd = m3d.ModifySkyWindow(lp);
                if (hd != null) {
                    float s = 0;
                    if (m3d.isStaggered)
                        s = m3d.staggeredHeight / 100;
                    // Unlike doors, the skylight uses the position and rotation from the params
                    // rather than the hole's computed values.
                    StartCoroutine(LoadSkyWindowModel(hd, lp.position, m3d.layerOffset, lp, s));
                }
            }
        }
    }

    IEnumerator LoadSkyWindowModel(HoleData hd, Vector3 p, Vector3 layerOffset, LoadParams lp, float staggered) {
        yield return new WaitForEndOfFrame();
        string pos = HomeTypeCore.Utility.Vector3ToString(p + layerOffset + Vector3.up * staggered, Database.floatPrecision);
        string rota = Utility.QuaternionToComponentString(lp.rotation, Database.floatPrecision);
        string size = HomeTypeCore.Utility.Vector3ToString(lp.size, Database.floatPrecision);
        string md5 = Utility.GetLPMd5(pos, rota, lp.adhere);
        hd.lpmd5 = md5;
        string command = "command=BatchLoad;";
        // All fields come from the params, and ceilingName replaces the wall-related keys used for
        // doors.
        command += "content=(animType=" + lp.animType + ";objLayer=" + lp.objLayer.ToString() +
            ";mid=" + lp.mid + ";adhere =" + lp.adhere + ";holeType=" + lp.holeType + ";size=" + size +
            ";ceilingName=" + lp.ceilingName +
            ";url=" + lp.url + ";position=" + pos + ";rotation=" + rota + ";atBuildLayer=" + lp.atBuildLayer + ";lpmd5=" + md5 + ");";
        if (sendComm != null)
            sendComm.SendSigna(this, command);
    }
}
