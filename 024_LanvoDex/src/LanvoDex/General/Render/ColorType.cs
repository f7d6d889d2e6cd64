/*
 * Byte values match the PNG IHDR colour-type codes 0, 2, 3, 4, 6.
 */
namespace LanvoDex.General.Render
{
    enum ColorType : byte
    {
        GrayScale = 0,
        GrayScaleAlpha = 4,
        Indexed = 3,
        TrueColor = 2,
        TrueColorAlpha = 6
    }
}
