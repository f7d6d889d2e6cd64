namespace LanvoDex.Graphics
{
    // Written from its callers (metafile widget layouters, PdfPageBase.LoadFromRTF, PdfSection.ConvertHtml):
    // the layout format of a metafile drawn over pages.
    public class PdfMetafileLayoutFormat : PdfTextLayout
    {
        private bool splitTextLines = true;
        private bool splitImages;

        /// <summary>Whether a page break may cut through a text line (when false, the break moves above it).</summary>
        public bool SplitTextLines
        {
            get { return splitTextLines; }
            set { splitTextLines = value; }
        }

        /// <summary>Whether a page break may cut through an image.</summary>
        public bool SplitImages
        {
            get { return splitImages; }
            set { splitImages = value; }
        }
    }
}
