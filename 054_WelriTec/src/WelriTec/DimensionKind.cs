/*
 * Seven kinds numbered 0 to 6 with no gaps, so the default is Initial.
 */
namespace WelriTec
{
    internal enum DimensionKind : int
    {
        Initial = 0,
        Merged = 1,
        Split = 2,
        Locked = 3,
        Open = 4,
        Closed = 5,
        Pending = 6
    }
}
