/*
 * Distinguishes the two image kinds, Bitmap at zero and Metafile at one.
 */
namespace LanvoDex.Graphics
{
    public enum PdfImageType
    {
        Bitmap,
        Metafile
    }
}
