/*
 * Byte-sized color type codes that are not sequential: 0, 2, 3, 4 and 6.
 */
namespace LanvoDex.General.Render
{
    internal enum ColorType : byte
    {
        GrayScale = 0,
        GrayScaleAlpha = 4,
        Indexed = 3,
        TrueColor = 2,
        TrueColorAlpha = 6,
    };
}
