/*
 * Records material changes on the static stack of SystemUndoBase<StatePackageMaterial> as whole
 * parameter strings and replays them. ChangeMaterial reads the target object id from the string
 * and pushes it. HandlerChangeMaterial finds that object and rebuilds the selection around it. It
 * then resends either the previous package's string or this one through ViewEventManager. Undoing
 * the first change instead rebuilds the object's initial material.
 */
using System;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

//负责修改材质的撤销状态
public class SystemUndoMaterial:SystemUndoBase<StatePackageMaterial>
{
    private static CameraViewController GetViewController()
    {
        return (CameraViewController)UnityEngine.Object.FindObjectOfType(typeof(CameraViewController));
    }

    private static ViewEventManager GetViewEventManager()
    {
        return (ViewEventManager)UnityEngine.Object.FindObjectOfType(typeof(ViewEventManager));
    }

    private static MaterialManager GetMaterialManager()
    {
        return (MaterialManager)UnityEngine.Object.FindObjectOfType(typeof(MaterialManager));
    }

    public static void ChangeMaterial(string param)
    {
        StatePackageMaterial sp = new StatePackageMaterial();
        sp.materialParam = param;
        sp.type = UndoOperateType.ChangeMaterial;
        // The string must contain an objectId key holding an integer. Otherwise the dictionary
        // lookup or int.Parse throws before anything is pushed.
        Dictionary<string, List<string>> dic = HomeTypeCore.Utility.ParseKeyValueRegex(param);
        sp.id = int.Parse(dic["objectId"][0]);
        Push(sp);
    }

    public static void Print()
    {
        if (undoStack != null)
        {
            Debug.LogError("pointer = " + pointer + ",float=" + floatPointer + ",Length=" + Length);
            foreach (var s in undoStack)
            {
                Debug.LogError("-----------------");
                Debug.LogError(s.id + "," + s.type + ",");
            }
        }
    }

    private static void ReSelect(GameObject seleObj)
    {
            // Builds a one-entry selection from the object's MeshCollider, using its first shared
            // material, and replaces Database.selectedObjects. If the sub-object or model is not
            // found, the selection is left unchanged.
            MeshCollider mc = seleObj.GetComponent<MeshCollider>();

            GameObject subGameObj;
            GameObject group;
            GameObject model;
            int subIndex;
            string subName;
            HomeTypeCore.Utility.FindRelevanceObjects(mc, out subGameObj, out group, out model, out subIndex, out subName);
            if (subGameObj && model)
            {
                SelectedObject selectedObject = new SelectedObject();
                selectedObject.subList = new List<GameObject>() { subGameObj };
                selectedObject.group = group;
                selectedObject.model = model;
                selectedObject.subIndexList = new List<int>() { subIndex };
                Material materialNoinstance = subGameObj.renderer.sharedMaterials[0];
                selectedObject.matList = new List<Material>() { materialNoinstance };
                selectedObject.subNameList = new List<string>() { subName };
                selectedObject.container = subGameObj.transform.root.gameObject;
                selectedObject.modeBounds = HomeTypeCore.Utility.GetBoundsVertices(selectedObject.container.GetComponent<ObjectData>().unitBounds, true);
                Database.selectedObjects.Clear();
                SelectedObject.Add_(selectedObject, Database.selectedObjects);
            }
    }

    public static void HandlerChangeMaterial(StatePackageMaterial sp, StatePackageMaterial last, int dir)
    {
        GameObject seleObj = HomeTypeCore.Utility.FindWithID(sp.id);
        if (seleObj == null)
        {
            return;
        }
        // ReSelect runs first, so Database.selectedObjects holds this object when a parameter
        // string is sent.
        ReSelect(seleObj);
        ViewEventManager manager = GetViewEventManager();
        if (dir == -1 && last != null)
        {
            // Undo resends the previous package's full parameter string rather than reversing this
            // package.
            manager.sendComm.SendSigna(manager, last.materialParam);
        }
        else if (dir == -1 && last == null)
        {
            //回复材质初始化
            GameObject subGameObj = HomeTypeCore.Utility.FindWithID(sp.id);
            if (subGameObj != null)
            {
                ObjectData od = subGameObj.transform.root.GetComponent<ObjectData>();
                // The initial material exists only when the root's ObjectData holds an entry under
                // the sub-object's name; otherwise undoing the first change does nothing.
                if (od != null && od.conchData != null && od.conchData.initMats != null && od.conchData.initMats.ContainsKey(subGameObj.name))
                {
                    Dictionary<string, List<string>> dic = HomeTypeCore.Utility.ParseKeyValueRegex(sp.materialParam);
                    MaterialParams mp = new MaterialParams(dic, Database.matAttributeNames);
                    // A new Material built from the stored initial material's shader and
                    // properties is passed on, so the stored material itself is not handed to
                    // UndoMaterial.
                    Material instanceMat = new Material(od.conchData.initMats[subGameObj.name].shader);
                    instanceMat.CopyPropertiesFromMaterial(od.conchData.initMats[subGameObj.name]);
                    GetMaterialManager().UndoMaterial(dic, instanceMat);
                }
            }
        }
        else if (dir == 1)
        {
            // Redo sends this package's own string again.
            manager.sendComm.SendSigna(manager, sp.materialParam);
        }
    }
}
