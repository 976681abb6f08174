/*
 * Mouse event of one frame. The button values equal InputFilter.mouseDragValue (1 left, 2 right,
 * 3 middle), which the cameras compare with these values cast to int.
 */
namespace HomeTypeCore
{
    public enum MouseEvent
    {
        None = 0,

        LeftButton = 1,
        LeftClick = LeftButton,

        RightButton = 2,
        RightClick = RightButton,

        MiddleButton = 3,

        DoubleClick = 4
    }
}
