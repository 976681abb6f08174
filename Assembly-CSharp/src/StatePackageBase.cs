/*
 * Fields shared by undo packages: the target id, the operation type and the camera state values.
 */
using UnityEngine;
using HomeTypeCore;

//prefab相关信息结构
public class StatePackageBase
{
    public int id; //id
    public UndoOperateType type;//操作类型
    public int index;//索引
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;
    public float orthographicSize;
    public Camera camera;
    
}
