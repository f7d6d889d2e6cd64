/*
 * Deflate block step outcomes numbered 0–3; NeedMore is zero, the default.
 */
namespace RenvoNex.Implementation.Common.Zlib
{
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone = 1,
        FinishStarted = 2,
        FinishDone = 3
    }
}
