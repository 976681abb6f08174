/*
 * Client kind: T for touch, W for Windows desktop. ToString() is compared with Database.isTouch.
 */
namespace HomeTypeCore
{
    public enum PlatformType
    {
        T,
        W
    }
}
