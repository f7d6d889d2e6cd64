/*
 * Image kinds numbered implicitly, with Unknown at zero as the default.
 */
namespace LanvoDex.General.Paper.Word.Base
{
    internal enum ImageTypeCore
    {
        Unknown,
        Emf,
        Wmf,
        Pict,
        Jpeg,
        Png,
        Bmp,
        Gif,
        Tiff,
    }
}
