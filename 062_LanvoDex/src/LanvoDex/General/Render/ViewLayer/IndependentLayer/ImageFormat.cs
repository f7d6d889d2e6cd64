/*
 * Names image formats, implicitly numbered from 0 for Bmp through 5 for Mac.
 */
namespace LanvoDex.General.Render.ViewLayer.IndependentLayer
{
    internal enum ImageFormat
    {
        Bmp,
        Emf,
        Jpeg,
        Gif,
        Png,
        Mac
    }
}
