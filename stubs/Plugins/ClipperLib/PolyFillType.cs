// Stand-in for ClipperLib.PolyFillType of Clipper 6.
namespace ClipperLib
{
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative };
}
