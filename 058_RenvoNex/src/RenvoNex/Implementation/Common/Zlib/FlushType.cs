/*
 * Flush modes numbered 0–4 in order; None is the default.
 */
namespace RenvoNex.Implementation.Common.Zlib
{
    internal enum FlushType
    {
        None = 0,

        Partial = 1,

        Sync = 2, 

        Full = 3,

        Finish = 4
    }
}
