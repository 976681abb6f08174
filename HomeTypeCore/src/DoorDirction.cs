/*
 * Opening side of a door (bit flags). Combined with & and |, written with ToString and read back
 * with Enum.Parse, which accepts "a, b" lists. The plan editor and the drawers use different words
 * for the same bits, so the words are aliases of one another.
 */
using System;

namespace HomeTypeCore
{
    [Flags]
    public enum DoorDirction
    {
        None = 0,
        NONE = None,

        //向内开
        forwards = 1,
        InWall = forwards,

        //向外开 (PL_ModelDraw 用 (int)dir & 2 翻转)
        backwards = 2,
        OutWall = backwards,
        Back = backwards,

        //左开
        frontleft = 4,
        TopLeft = frontleft,
        Left = frontleft,

        //右开
        right = 8,
        TopRight = right,

        //推拉
        Slide = 16,

        //常用门：向内左开
        Default = forwards | frontleft
    }
}
