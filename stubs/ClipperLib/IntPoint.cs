// Replacement for ClipperLib.IntPoint of the old Clipper 6 source: a point in whole Clipper units.
namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }
    }
}
