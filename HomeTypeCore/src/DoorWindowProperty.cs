/*
 * The current door, window, pillar or stair brush of the plan editor: size, model, materials and
 * kind of the element the next click creates. Stairs have up to three parts (base, step, fence),
 * hence the fields ending in 2 and 3.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
    public class DoorWindowProperty
    {
        public float width;
        public float height;
        public float length;
        public float rise;
        public float radius;
        public float holeRadius;
        public float roatateAngle;
        public int tilingNum;

        //绘制区域（字段，调用者直接改 drawRect.center）
        public Rect drawRect;

        public string mid;
        public string modelurl;
        public string iconMatResource;
        public List<string> maturls;
        public List<string> mnames;

        public DoorDirction dirction;
        public FurnitureAnimType animType;
        public LayerName setLayer;
        public WindowShape ws;
        public StairsType stairsType;
        public PostType postType;

        //楼梯第二部分
        public string mid2;
        public float width2;
        public float height2;
        public float length2;
        public float rise2;
        public string modelurl2;

        //楼梯第三部分
        public string mid3;
        public float width3;
        public float height3;
        public float length3;
        public float rise3;
        public string modelurl3;
    }
}
