// Stand-in for ClipperLib.ClipType of Clipper 6.
namespace ClipperLib
{
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor };
}
