/*
 * Kind of a picked 2D plan element. Point, Segment and Polygon must stay distinct (the drawers
 * switch on them); the other spellings that the editor, the element drag and the touch menu use
 * for the same element are aliases.
 */
namespace HomeTypeCore
{
    public enum ElementType
    {
        None = 0,
        Empty = 1,
        Point = 2,

        //墙线段
        Segment = 3,
        Seg = Segment,
        Line = Segment,
        DoorWindow = Segment,

        //房间面
        Polygon = 4,
        Face = Polygon,

        //门洞
        Door = 5,
        Hole = Door,
        DoorHole = Door,

        //窗洞
        Window = 6,
        Gap = Window,
        WindowHole = Window,

        Stairs = 7,
        StairsHole = 8,
        Label = 9,
        Post = 10,
        Balcony = 11,
        HomeRoot = 12,
        DivideWall = 13,
        OuterWall = 14,
        Ceiling = 15,
        Plus = 16,

        //触屏菜单用
        Furniture = 17,
        Wall = 18,
        CircumZone = 19,
        Logo = 20
    }
}
