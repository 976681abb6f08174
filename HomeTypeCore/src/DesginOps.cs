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

        //门窗、楼梯、标签跟随鼠标所在的墙或面（ElementController.OnMouseOver 选中它）
        CreateDoorWidth = 6,
        Door = CreateDoorWidth,
        Door_Window = CreateDoorWidth,

        CreateWindowWidth = 7,
        Window = CreateWindowWidth,
        window = CreateWindowWidth,
        Window_Form = CreateWindowWidth,

        AddTempletHome = 8,
        CreateStairs = 9,
        Setting_Staris = CreateStairs,
        CreateLabel = 10,
        Edit_Face = CreateLabel,
        CreatePost = 11,
        AccurateZoom = 12,

        //描图底图
        Stencil = 13,

        Edit_Length = 14,
        Structure = 19,
        FlowerStanding = 20
    }
}
