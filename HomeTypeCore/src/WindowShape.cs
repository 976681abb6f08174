/*
 * Shape of an arched or round window. circleCentre is the centre of the top arc in the wall face:
 * x along the wall from the opening's middle, y the height above the opening's bottom.
 */
using UnityEngine;

namespace HomeTypeCore
{
    public class WindowShape
    {
        //圆弧圆心（墙面坐标）
        public Vector2 circleCentre;
    }
}
