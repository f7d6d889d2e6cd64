/*
 * Names the image kind of a metafile object, with Unknown as the zero default.
 */
namespace LanvoDex.Graphics.Images.Metafiles
{
    internal enum ObjectImageFormat
    {
        Unknown,
        Bitmap,
        Metafile
    }
}
