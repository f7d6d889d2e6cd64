namespace LanvoDex.Graphics
{
    /// <summary>
    /// The mask of a PdfBitmap (PdfBitmap.Mask): an image mask (PdfImageMask) or a colour-key mask
    /// (PdfColorMask). Written from PdfBitmap, which tells the two apart when it writes the image.
    /// </summary>
    public abstract class PdfMask
    {
    }
}
