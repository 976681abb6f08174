// Stand-in for ClipperLib.JoinType of Clipper 6.
namespace ClipperLib
{
    public enum JoinType { jtSquare, jtRound, jtMiter };
}
