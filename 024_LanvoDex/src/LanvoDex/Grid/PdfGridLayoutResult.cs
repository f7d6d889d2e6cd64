/*
 * Layout outcome for a grid that only forwards its page and bounds to PdfLayoutResult.
 */
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Grid
{
    public class PdfGridLayoutResult : PdfLayoutResult
    {
        #region Constructor
        public PdfGridLayoutResult(PdfPageBase page, RectangleF bounds)
            : base(page, bounds)
        {

        }
        #endregion
    }
}
