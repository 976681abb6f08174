// Stand-in for ClipperLib.PolyType of Clipper 6.
namespace ClipperLib
{
    public enum PolyType { ptSubject, ptClip };
}
