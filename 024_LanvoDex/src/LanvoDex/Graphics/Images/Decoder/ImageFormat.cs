/*
 * Names the four image formats recognized: PNG, JPEG, GIF and BMP.
 */
namespace LanvoDex.Graphics.Images.Decoder
{
    internal enum ImageFormat
    {
        Png,
        Jpeg,
        Gif,
        Bmp
    }
}
