/*
 * Names the three color space kinds a bitmap decoder distinguishes.
 */
namespace LanvoDex.Graphics.Images.Decoder
{
    internal enum BitmapColorSpace
    {
        CalibratedRGB,
        SRGB,
        CMYK
    }
}
