/*
 * One preset door, window, stair or pillar from the config (doorDefine, windowDefine,
 * stairsDefine, postDefine): models, icons, materials and sizes of up to three parts.
 */
using System.Collections.Generic;

namespace HomeTypeCore
{
    public class DefaultDoorAndWindowData
    {
        public string url;
        public string url2;
        public string url3;
        public string iconMatResource;
        public string iconNormal;
        public string iconActive;
        public string iconDrag;
        public List<string> maturls;
        public List<string> mnames;

        public float width;
        public float height;
        public float length;
        public float rise;
        public float width2;
        public float height2;
        public float length2;
        public float rise2;
        public float width3;
        public float height3;
        public float length3;
        public float rise3;
        public float radius;
        public float roatateAngle;
        public float holeRadius;

        public DoorDirction dirction;
        public WindowShape ws;
        public StairsType stairsType;
        public PostType postType;
    }
}
