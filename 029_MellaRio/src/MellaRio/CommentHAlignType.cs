/*
 * Justify is an alias of Justified, so both are 4; values 5 and 6 are unused, and Distributed is
 * 7.
 */
namespace MellaRio
{
    public enum CommentHAlignType
    {
        Left        =   0x0001,
        Center      =   0x0002,
        Right       =   0x0003,
        Justified   =   0x0004,
        Justify     =   Justified,
        Distributed =   0x0007
    }
}
