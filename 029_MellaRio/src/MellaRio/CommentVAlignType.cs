/*
 * Vertical alignments run 1 to 4, skip 5 and 6, then Distributed 7.
 */
namespace MellaRio
{
    public enum CommentVAlignType
    {
        Top         =   0x0001,
        Center      =   0x0002,
        Bottom      =   0x0003,
        Justify     =   0x0004,
        Distributed =   0x0007,
    }
}
