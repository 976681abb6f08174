/*
 * Records floor-plan edits as StatePackage snapshots on the static undo stack inherited from
 * SystemUndoBase, and replays them through per-type Handler methods. Recording methods copy the
 * polygon (and for splits and merges, the related lines or divided walls) into a package and Push
 * it. Each handler receives the package being stepped, the package before it and a direction: -1
 * restores the earlier state and 1 reapplies the package. Recreating a polygon through
 * CameraDesignController gives it a fresh id, so handlers pass the stored and new ids to ModifyId,
 * and CreateSplit's new ids are written back into the package.
 */
using System;
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

//负责修改设计部分的状态

public class SystemUndo : SystemUndoBase<StatePackage>
{
    /// <summary>
    /// Scans the scene on every call. FindObjectOfType returns null when no controller exists, and
    /// every caller dereferences the result directly.
    /// </summary>
    private static CameraDesignController GetDesignController()
    {
        return (CameraDesignController)UnityEngine.Object.FindObjectOfType(typeof(CameraDesignController));
    }

    public static void Add()
    {
        // Marker package with the fixed id 1000; no polygon is stored and type keeps its default
        // value.
        Push(new StatePackage(){id=1000});
    }

    public static Polygon FindPolygonById(int id)
    {
        // Linear scan that returns the first polygon with the id, or null.
        List<Polygon> list = GetDesignController().polygons;
        foreach (Polygon polygon in list)
        {
            if (polygon.id == id)
            {
                return polygon;
            }
        }
        return null;
    }
    //更新其他图形的关联引用 
    private static void ModifydivideWallIds(int spid, List<int> fromIds, List<int> toIds)
    {
        // Renames divided-wall snapshots in place, in every package recorded for spid, by matching
        // position. With fromIds [5,6] and toIds [12,13], a wall with id 6 becomes 13. fromIds and
        // toIds must line up index by index.
        foreach (StatePackage sp in undoStack)
        {
            //找分割是由当前图形产生的分割线，即其他图形引用了分割线(为什么要这样做？)
            if (sp.id == spid && sp.divideWallsInitPolygon != null)
            {
                foreach (Polygon p in sp.divideWallsInitPolygon)
                {
                    int ind = fromIds.IndexOf(p.id);
                    if (ind >= 0)
                    {
                        p.id = toIds[ind];
                    }
                }
            }
        }
    }

    private static void DeleteSplit(List<int> splitId)
    {
        if (splitId == null)
        {
            return;
        }
        List<Polygon> splitPolygons = new List<Polygon>();
        // Ids whose polygon no longer exists are skipped, and the rest are deleted in one
        // DeletePolygons call.
        foreach (var item in splitId)
        {
            Polygon p = FindPolygonById(item);
            if (p != null)
            {
                splitPolygons.Add(p);
            }
        }
        if (splitPolygons.Count > 0)
            GetDesignController().DeletePolygons(splitPolygons);
    }

    //创建分割线
    private static List<int> CreateSplit(StatePackage sp, bool isLoop)
    {
        if (sp.splits == null)
        {
            return null;
        }
        List<int> newSplitId = new List<int>();
        // splits and splitsPolygons must have the same length and order. PolygonSplit and
        // PolygonMerge fill them together.
        for (int i = 0; i < sp.splits.Count; i++)
        {
            Polygon newp = GetDesignController().CreateNewPolygon();
            Polygon.CopyData(sp.splitsPolygons[i], newp);
            newp.isLoop = isLoop;
            newp.ReBuild(null, ElementType.None, false, null);
            newSplitId.Add(newp.id);
            // The rebuilt line's current state becomes its initPolygon, which
            // HandlerSimplePolygonChange falls back to when there is no earlier package.
            newp.initPolygon = new Polygon();
            Polygon.CopyData(newp, newp.initPolygon);
            ModifyId(sp.splits[i], newp.id);
        }
        // Callers store this list back into sp.splits, so a later undo through DeleteSplit removes
        // the lines that now exist.
        return newSplitId;
    }

    public static void Print()
    {
        if (undoStack != null)
        {
            Debug.LogError("pointer = " + pointer + ",float=" + floatPointer + ",Length=" + Length);
            foreach (StatePackage s in undoStack)
            {
                Debug.LogError("-----------------");
                Debug.LogError(s.id + "," + s.type + ","+s.divideWallsInitPolygon);
            }
        }
    }

    //记录操作--------------------------------------------------------
    public static void CameraTranform(Camera camera)
    {
        // Keeps the Camera reference itself, because HandlerCameraTransform writes back into that
        // camera. The camera's instance id serves as the package id.
        Push(new StatePackage(){
            type=UndoOperateType.CameraTransform,
            camera=camera,
            position=camera.transform.position,
            rotation=camera.transform.rotation,
            scale=camera.transform.localScale,
            orthographicSize=camera.orthographicSize,
            id=camera.GetInstanceID()
        });
    }

    private static StatePackage Copy(Polygon p, UndoOperateType type)
    {
        StatePackage sp = new StatePackage();
        sp.type = type;
        sp.id = p.id;
        sp.main = new Polygon();
        // The package id is set from p.id separately from the copied data, so lookups use the
        // polygon's id at recording time.
        Polygon.CopyData(p, sp.main);
        return sp;
    }

    public static void CreateObject(Polygon p)
    {
        StatePackage sp = Copy(p, UndoOperateType.CreateObject);
        Push(sp);
    }

    //可简单操作，主要修改图形节点
    public static void SimplePolygonChange(Polygon p)
    {
        StatePackage sp = Copy(p, UndoOperateType.SimplePolygonChange);
        if (p.divideWallsInitPolygon != null)
        {
            sp.divideWallsInitPolygon = new List<Polygon>();
            foreach (Polygon child in p.divideWallsInitPolygon)
            {
                Polygon sub = new Polygon();
                Polygon.CopyData(child, sub);
                // The id is reassigned explicitly so that handlers can find the live wall by the
                // child's id.
                sub.id = child.id;
                sp.divideWallsInitPolygon.Add(sub);
            }
        }
        // Runs before Push, with the polygon id, -1 and the slot after the current pointer.
        Find(p.id, -1, pointer + 1);
        Push(sp);
    }

    //被其他图形分割
    public static void PolygonSplit(Polygon p, List<int> splits)
    {
        StatePackage sp = Copy(p, UndoOperateType.PolygonSplit);
        // The caller's list is kept by reference; redo later replaces sp.splits with the ids of
        // the recreated lines.
        sp.splits = splits;
        sp.splitsPolygons = new List<Polygon>();
        foreach (int i in splits)
        {
            Polygon temp = new Polygon();
            // Every id in splits must belong to an existing polygon, because the lookup result is
            // dereferenced without a check.
            Polygon splitPolygon = FindPolygonById(i);
            Polygon.CopyData(splitPolygon, temp);
            if(splitPolygon.initPolygon!=null)
            {
                temp.initPolygon = new Polygon();
                Polygon.CopyData(FindPolygonById(i).initPolygon, temp.initPolygon);
            }
            sp.splitsPolygons.Add(temp);
        }

        Push(sp);

    }

    //将图形合并
    public static void PolygonMerge(Polygon p, Polygon line)
    {
        StatePackage sp = Copy(p, UndoOperateType.PolgonMerge);
        // The line is optional; without it no splits are stored, and redo recreates nothing.
        if (line != null)
        {
            sp.splits = new List<int>() { line.id };
            sp.splitsPolygons = new List<Polygon>();
            //复制与此图形相关的分割线
            Polygon temp = new Polygon();
            Polygon.CopyData(line, temp);
            sp.splitsPolygons.Add(temp);
        }
        //合并时，被暂时打散的墙体的再组合信息
        if(p.divideWallIds!=null)
        {
            sp.divideWallsInitPolygon = new List<Polygon>();
            foreach (int subid in p.divideWallIds)
            {
                Polygon subp = Utility.FindPolygonById(GetDesignController().polygons, subid);
                // Walls no longer present are left out of the snapshot.
                if (subp != null)
                {
                    Polygon tempp = new Polygon();
                    Polygon.CopyData(subp, tempp);
                    tempp.id = subp.id;
                    sp.divideWallsInitPolygon.Add(tempp);
                }
            }
        }

        Push(sp);
    }

    public static void DeletePolygon(Polygon p)
    {
        StatePackage sp = Copy(p, UndoOperateType.DeletePolygon);
        Push(sp);
    }

    public static void HandlerCameraTransform(StatePackage sp, StatePackage last, int dir)
    {
        StatePackage target=null;
        // Undo returns to the previous package's camera state; redo applies this package's state.
        if (dir == -1)
        {
            target = last;
        }
        else if (dir == 1)
        {
            target = sp;
        }
        if (target != null)
        {
            target.camera.transform.position = target.position;
            target.camera.transform.rotation = target.rotation;
            target.camera.transform.localScale = target.scale;
            target.camera.orthographicSize = target.orthographicSize;
        }
        else
        {
            // Reached when undoing with no previous package, or when dir is neither -1 nor 1. The
            // camera then resets to the design camera position and size stored in Database.pd.
            sp.camera.transform.position = Database.pd.DesignCameraPos;
            sp.camera.orthographicSize = Database.pd.DesignCameraSize;
        }
        // Runs after every camera change, whichever branch applied.
        GetDesignController().ModifyMetreRule();
    }

    public static void HandlerInitObject(StatePackage sp, StatePackage last, int dir)
    {
        Polygon targetPolygon = FindPolygonById(sp.id);
        // The direction is ignored: the step toggles between deleting the polygon if it exists and
        // recreating it from sp.main if it does not.
        if (targetPolygon != null)
        {
            GetDesignController().DeletePolygons(new List<Polygon>() { targetPolygon });
        }
        else
        {
            //生成这个图形并且分配一个新的id，全局修改id
            Polygon newPolygon = GetDesignController().CreateNewPolygon();
            Polygon.CopyData(sp.main, newPolygon);
            newPolygon.ReBuild(null, ElementType.None, false, null);
            ModifyId(sp.id, newPolygon.id);
        }
    }

    public static void HandlerCreateObject(StatePackage sp, StatePackage last, int dir)
    {
        Polygon targetPolygon = FindPolygonById(sp.id);
        if (dir == -1)
        {
            // targetPolygon is not checked here, so the polygon must exist when this step is
            // undone.
            GetDesignController().DeletePolygons(new List<Polygon>() { targetPolygon });
        }
        else if (dir == 1)
        {
            //生成这个图形并且分配一个新的id，全局修改id
            Polygon newPolygon = GetDesignController().CreateNewPolygon();
            Polygon.CopyData(sp.main, newPolygon);
            newPolygon.ReBuild(null, ElementType.None, false, null);
            ModifyId(sp.id, newPolygon.id);
        }
    }

    public static void HandlerSimplePolygonChange(StatePackage sp, StatePackage last, int dir)
    {
        Polygon targetPolygon = FindPolygonById(sp.id);
        if (targetPolygon == null)
        {
            return;
        }
        // Undo applies the previous package's shape and that package's divided-wall snapshots,
        // matching walls by id.
        if (dir == -1 && last != null)
        {
            Polygon.CopyData(last.main, targetPolygon);
            targetPolygon.ReBuild(null, ElementType.None, false, null);
            if (last.divideWallsInitPolygon != null)
            {
                foreach (Polygon p in last.divideWallsInitPolygon)
                {
                    Polygon onep = FindPolygonById(p.id);
                    if (onep != null)
                    {
                        Polygon.CopyData(p, onep);
                        onep.ReBuild(null, ElementType.None, false, null);
                    }
                }
            }
        }
        else if (dir == 1)
        {
            Polygon.CopyData(sp.main, targetPolygon);
            targetPolygon.ReBuild(null, ElementType.None, false, null);
            if (sp.divideWallsInitPolygon != null)
            {
                foreach (Polygon p in sp.divideWallsInitPolygon)
                {
                    Polygon onep = FindPolygonById(p.id);
                    if (onep != null)
                    {
                        Polygon.CopyData(p, onep);
                        onep.ReBuild(null, ElementType.None, false, null);
                    }
                }
            }
        }
        else if (dir == -1 && last == null)
        {
            // With no earlier package, the shape and walls return to the polygon's own initPolygon
            // and divideWallsInitPolygon, when present.
            if (targetPolygon.initPolygon != null)
            {
                Polygon.CopyData(targetPolygon.initPolygon, targetPolygon);
                targetPolygon.ReBuild(null, ElementType.None, false, null);
            }
            if (targetPolygon.divideWallsInitPolygon != null)
            {
                foreach (Polygon p in targetPolygon.divideWallsInitPolygon)
                {
                    Polygon onep = FindPolygonById(p.id);
                    if (onep != null)
                    {
                        Polygon.CopyData(p, onep);
                        onep.ReBuild(null, ElementType.None, false, null);
                    }
                }
            }
        }
    }

    public static void HandlerPolygonSplit(StatePackage sp, StatePackage last, int dir)
    {
        Polygon targetPolygon = FindPolygonById(sp.id);
        if (targetPolygon == null)
        {
            return;
        }
        if (dir == -1 && last!=null)
        {
            // The recreated lines are removed first, using the ids saved by the last redo, and the
            // shape from before the split is then restored.
            DeleteSplit(sp.splits);
            Polygon.CopyData(last.main, targetPolygon);
            targetPolygon.ReBuild(null, ElementType.None, false, null);
        }
        else if (dir == 1)
        {
            //此图形可能存在新的分割线
            Polygon.CopyData(sp.main, targetPolygon);
            targetPolygon.ReBuild(null, ElementType.None, false, null);
            // The new ids replace sp.splits, so the next undo deletes exactly these lines.
            sp.splits = CreateSplit(sp, true);
        }
    }

    public static void HandlerPolgonMerge(StatePackage sp, StatePackage last, int dir)
    {
        Polygon targetPolygon = FindPolygonById(sp.id);
        if (targetPolygon == null)
        {
            return;
        }
        if (dir == -1 && last != null)
        {
            //还原之前的图形参数引用
            DeleteSplit(sp.splits);
            Polygon.CopyData(last.main, targetPolygon);
            targetPolygon.ReBuild(null, ElementType.None, false, null);
        }
        else if (dir == 1)
        {
            Polygon.CopyData(sp.main, targetPolygon);
            targetPolygon.ReBuild(null, ElementType.None, false, null);
            // The old ids are saved before CreateSplit replaces them, so that ModifydivideWallIds
            // can map each old id to the new id at the same index.
            List<int> ids = Utility.CopyIntList(sp.splits);
            sp.splits = CreateSplit(sp, false);
            // The merged polygon's divideWallIds is set to a copy of the new ids, so the polygon
            // does not share the list stored in the package.
            targetPolygon.divideWallIds = Utility.CopyIntList(sp.splits);
            ModifydivideWallIds(sp.id, ids, sp.splits);
        }
    }

    public static void HandlerDeletePolygon(StatePackage sp, StatePackage last, int dir)
    {
        Polygon targetPolygon = FindPolygonById(sp.id);
        if (dir == -1)
        {
            // Undoing a delete rebuilds the polygon from the snapshot under a new id and passes
            // the old and new ids to ModifyId.
            Polygon newp = GetDesignController().CreateNewPolygon();
            Polygon.CopyData(sp.main, newp);
            newp.ReBuild(null, ElementType.None, false, null);
            ModifyId(sp.id, newp.id);
        }
        else if (dir == 1)
        {
            // targetPolygon is not checked here, so the polygon must exist when this step is
            // redone.
            GetDesignController().DeletePolygons(new List<Polygon>() { targetPolygon });
        }
    }
}
