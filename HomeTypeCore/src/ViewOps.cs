/*
 * Current operation of the 3D view camera.
 */
namespace HomeTypeCore
{
    public enum ViewOps
    {
        ROTATION = 0
    }
}
