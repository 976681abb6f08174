// Stand-in for ClipperLib.EndType of Clipper 6.
namespace ClipperLib
{
    public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound };
}
