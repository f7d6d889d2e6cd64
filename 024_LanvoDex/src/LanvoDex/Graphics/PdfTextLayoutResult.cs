using LanvoDex.Widget;
using LanvoDex.General;
using LanvoDex.Graphics.Layout;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Text layout result
    /// </summary>
    public class PdfTextLayoutResult : PdfLayoutResult
    {
        string remainder;

        RectangleF lastLineBounds;

        /// <summary>
        /// Gets the text that has been remained due to insufficient space.
        /// </summary>
        public string Remainder
        {
            get
            {
                return remainder;
            }
        }

        /// <summary>
        /// Gets the location and size of the last line bounds.
        /// </summary>
        public RectangleF LastLineBounds
        {
            get
            {
                return lastLineBounds;
            }
        }

        internal PdfTextLayoutResult(PdfPageBase page, RectangleF rectangle, string remainder, RectangleF lastLineBounds)
            : base(page, rectangle)
        {
            this.remainder = remainder;
            this.lastLineBounds = lastLineBounds;
        }
    }
}
