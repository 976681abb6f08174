/*
 * A text label placed on a room face of the plan.
 */
using UnityEngine;

namespace HomeTypeCore
{
    public class LabelData
    {
        public int associateFaceId;         //所在面的 id
        public int id;
        public int objId;                   //绘制物体的 InstanceID
        public Vector2 size;
        public Vector3 position;
        public string iconMatResource;      //"Materials/Label_" + id
    }
}
