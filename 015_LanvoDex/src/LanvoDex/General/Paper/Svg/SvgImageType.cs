/*
 * Image formats numbered explicitly from 0 to 5, with Unknown last.
 */
namespace LanvoDex.General.Paper.Svg
{
    internal enum SvgImageType
    {
        Jpeg    = 0,
        Png     = 1,
        Bmp     = 2,
        Gif     = 3,
        Tiff    = 4,
        Unknown = 5
    }
}
