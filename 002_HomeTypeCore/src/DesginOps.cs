/*
 * Current tool of the plan editor (CameraDesignController.currentOperate). The desktop toolbar,
 * the touch toolbar and the element drag code name the same modes differently, so those spellings
 * are aliases; the twelve modes of the editor's switch stay distinct.
 */
namespace HomeTypeCore
{
    public enum DesginOps
    {
        //无操作
        None = 0,
        DOPEmpty = None,

        //选择与编辑
        Operate = 1,
        Select = Operate,
        select = Operate,
        Free_Transform = Operate,

        //平移相机
        CameraMove = 2,
        Move = CameraMove,
        move = CameraMove,

        BrushLineSegment = 3,

        BrushFreeLine = 4,
        DOPDrawLine = BrushFreeLine,

        BrushAutoRectangle = 5,
        DOPDrawBrush = BrushAutoRectangle,

        CreateDoorWidth = 6,
        Door = CreateDoorWidth,

        CreateWindowWidth = 7,
        Window = CreateWindowWidth,
        window = CreateWindowWidth,

        AddTempletHome = 8,
        CreateStairs = 9,
        CreateLabel = 10,
        CreatePost = 11,
        AccurateZoom = 12,

        //描图底图
        Stencil = 13,

        Edit_Length = 14,
        Edit_Face = 15,
        Door_Window = 16,
        Window_Form = 17,
        Setting_Staris = 18,
        Structure = 19,
        FlowerStanding = 20
    }
}
