/*
 * Carries a grid page's layout result into the base end-of-page event data.
 */
using LanvoDex.Graphics;

namespace LanvoDex.Grid
{
    public class PdfGridEndPageLayoutEventArgs : EndPageLayoutEventArgs
    {
        internal PdfGridEndPageLayoutEventArgs(PdfLayoutResult result) : base(result)
        {
        }
    }
}
