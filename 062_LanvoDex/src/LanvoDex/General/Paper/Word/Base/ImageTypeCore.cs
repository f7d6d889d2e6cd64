/*
 * Image kinds are numbered from 0, with Unknown as the default value.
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
        Tiff
    }
}
