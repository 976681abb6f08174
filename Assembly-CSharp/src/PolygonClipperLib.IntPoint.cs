// The maker's namespace PolygonClipperLib: Polygon.cs imports it for IntPoint, which is only the
// element type of the unused field Polygon.unions (List<List<IntPoint>>). The clipping itself goes
// through ClipperLib.IntPoint, so this point carries nothing.
namespace PolygonClipperLib
{
    public struct IntPoint
    {
    }
}
