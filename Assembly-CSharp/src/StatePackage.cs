/*
 * Snapshot of one floor-plan undo step; which fields are filled depends on type. Polygon steps use
 * main. Splits and merges use splits with splitsPolygons at matching indexes plus divided-wall
 * copies. Camera moves use the camera fields.
 */
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

//prefab相关信息结构
public class StatePackage
{
    public Polygon main; //图形
    public int id; //id
    public UndoOperateType type;//操作类型
    public int index;//索引
    public List<int> splits;
    public List<Polygon> splitsPolygons;
    public int parentId;
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;
    public float orthographicSize;
    public Camera camera;

    public List<Polygon> divideWallsInitPolygon;
    public StatePackage(Polygon main)
    {
        this.main = main;
    }
    public StatePackage() : this(null) { }
}
