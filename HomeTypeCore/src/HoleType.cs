/*
 * Kind of an opening (or of a model that owns one). The value is written into load commands and
 * plan XML with ToString and read back with Enum.Parse, so several spellings name one value.
 */
namespace HomeTypeCore
{
    public enum HoleType
    {
        //普通家具，不是墙洞（默认值）
        None = 0,
        NoCompare = None,
        Model = None,

        //门
        Door = 1,
        DOOR = Door,
        door = Door,
        HT_Door = Door,
        Swing = Door,

        //窗
        Window = 2,
        window = Window,
        HT_Window = Window,
        HOLE = Window,
        Sliding = Window,

        //天窗
        SkyWindow = 3,
        skyWindow = SkyWindow,
        SKYWINDOW = SkyWindow,
        HT_Sky = SkyWindow,
        Sky_clerestory = SkyWindow,

        //按门绘制
        Default = 4,
        //按窗绘制
        level = 5,
        //挑空
        ceiling = 6,
        //吸顶灯，不计入关系数据
        CEILLAMP = 7,
        //楼梯部件
        HT_Stairs = 8,
        //窗帘
        siggle = 9,
        //旧的窗洞类型：打开户型时去掉 (CameraDesignController.Start)，不与 Window 同值
        Windows = 10
    }
}
