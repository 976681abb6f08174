/*
 * Material undo step: the shared base fields plus the full parameter string that is resent to
 * replay the change.
 */
using HomeTypeCore;
using UnityEngine;

//prefab相关状态存储
//有序存储材质变化
public class StatePackageMaterial:StatePackageBase
{
    public string materialParam;//材质参数
    
    public StatePackageMaterial()
    {
    }
   
}
