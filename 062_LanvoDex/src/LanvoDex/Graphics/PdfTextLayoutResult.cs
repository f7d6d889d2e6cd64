/*
 * Holds a text layout result: the base result's page and bounds plus a remainder string and a
 * last-line rectangle, all set once by the constructor and exposed read-only.
 */
namespace LanvoDex.Graphics
{
    public class PdfTextLayoutResult : PdfLayoutResult
    {
        private string remainder;
        private System.Drawing.RectangleF lastLineBounds;

        public string Remainder
        {
            get
            {
                return this.remainder;
            }
        }

        public System.Drawing.RectangleF LastLineBounds
        {
            get
            {
                return this.lastLineBounds;
            }
        }

        /// <summary>
        /// Internal, so only this assembly creates results; page and bounds pass to the base
        /// constructor, and remainder is stored as given, null included.
        /// </summary>
        internal PdfTextLayoutResult(PdfPageBase page, System.Drawing.RectangleF bounds, string remainder, System.Drawing.RectangleF lastLineBounds) : base(page, bounds)
        {
            this.remainder = remainder;
            this.lastLineBounds = lastLineBounds;
        }
    }
}
