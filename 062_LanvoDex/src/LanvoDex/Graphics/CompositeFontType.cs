/*
 * Distinguishes the two composite font kinds, Type0 at zero and TrueType at one.
 */
namespace LanvoDex.Graphics
{
    internal enum CompositeFontType
    {
        Type0,
        TrueType
    }
}
