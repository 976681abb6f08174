/*
 * Animation kind of a placed model (doors that open, windows, ...). It is only carried into load
 * commands and XML, never compared, so no aliases are needed.
 */
namespace HomeTypeCore
{
    public enum FurnitureAnimType
    {
        NONE = 0,
        Public,
        Translate,
        startClose,
        close2,
        window
    }
}
