namespace LanvoDex.Graphics
{
    /// <summary>
    /// A colour-key mask of a PdfBitmap: pixels whose colour lies between StartColor and EndColor are not
    /// painted (written by PdfBitmap.SetMask as the /Mask range array).
    /// </summary>
    public class PdfColorMask : PdfMask
    {
        private PdfRGBColor startColor;
        private PdfRGBColor endColor;

        public PdfColorMask(PdfRGBColor startColor, PdfRGBColor endColor)
        {
            this.startColor = startColor;
            this.endColor = endColor;
        }

        public PdfRGBColor StartColor
        {
            get { return startColor; }
            set { startColor = value; }
        }

        public PdfRGBColor EndColor
        {
            get { return endColor; }
            set { endColor = value; }
        }
    }
}
