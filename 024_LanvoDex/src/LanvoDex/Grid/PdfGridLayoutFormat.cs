/*
 * Grid layout settings that reuse PdfTextLayout unchanged and add no members of their own.
 */
using LanvoDex.Graphics;
namespace LanvoDex.Grid
{
    public class PdfGridLayoutFormat : PdfTextLayout
    {
        #region Constructor
        public PdfGridLayoutFormat()
        {
        }
        public PdfGridLayoutFormat(PdfTextLayout baseFormat)
            : base(baseFormat)
        { }
        #endregion
    }
}
