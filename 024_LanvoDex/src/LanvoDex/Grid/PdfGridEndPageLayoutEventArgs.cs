/*
 * End-of-page event data for grid layout, passing the layout result straight to the base class.
 */
using System.Drawing;

namespace LanvoDex.Grid
{
	public class PdfGridEndPageLayoutEventArgs : LanvoDex.Graphics.EndPageLayoutEventArgs
    {
        #region CONSTRUCTORS

        internal PdfGridEndPageLayoutEventArgs(LanvoDex.Graphics.PdfLayoutResult result) : base(result) { }

        #endregion CONSTRUCTORS
    }
}
