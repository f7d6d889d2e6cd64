using System.Drawing.Imaging;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// An image used as the mask of a PdfBitmap: a 1-bit image is a stencil mask (/ImageMask), any other
    /// image a soft mask (/SMask, its grey levels the opacity). Written from PdfBitmap.Mask / SetMask.
    /// </summary>
    public class PdfImageMask : PdfMask
    {
        private readonly PdfBitmap mask;

        public PdfImageMask(PdfBitmap maskImage)
        {
            if (maskImage == null)
            {
                throw new System.ArgumentNullException("maskImage");
            }
            mask = maskImage;
        }

        /// <summary>The mask image.</summary>
        public PdfBitmap Mask
        {
            get { return mask; }
        }

        /// <summary>True unless the mask image is 1-bit (a stencil mask).</summary>
        public bool SoftMask
        {
            get { return mask.InternalImage == null || mask.InternalImage.PixelFormat != PixelFormat.Format1bppIndexed; }
        }
    }
}
