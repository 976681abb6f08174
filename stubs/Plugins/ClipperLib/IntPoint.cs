// Stand-in for ClipperLib.IntPoint of Clipper 6 (use_xyz build): an integer point with X, Y and Z.
namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;
        public long Z;

        public IntPoint(long x, long y, long z = 0)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
