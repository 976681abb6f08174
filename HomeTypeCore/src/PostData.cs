/*
 * One pillar of a plan: its footprint rectangle and turn, size, model, where it stands in the
 * world and the id of the object drawn for it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
    public class PostData
    {
        public Rect floorRect;              //平面占地矩形
        public float width;
        public float height;
        public float length;
        public float rise;
        public float radius;                //圆柱半径
        public float rectRotation;          //占地矩形的旋转角

        public Vector3 worldCenter;
        public Quaternion worldRotation;

        public string iconMatResource;
        public string url;
        public string mid;
        public string modelurl;
        public int objId;                   //绘制物体的 InstanceID

        public List<Vector3> postVs;        //平面轮廓
        public LayerName setLayer;
        public PostType postType;
    }
}
