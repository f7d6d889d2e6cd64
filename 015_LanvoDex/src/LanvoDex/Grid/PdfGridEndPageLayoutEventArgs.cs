/*
 * Grid end-of-page event arguments that only forward the layout result to the base.
 */
using LanvoDex.Graphics;

namespace LanvoDex.Grid
{
	public class PdfGridEndPageLayoutEventArgs : EndPageLayoutEventArgs
	{
		internal PdfGridEndPageLayoutEventArgs(PdfLayoutResult result)
			: base(result)
		{
		}
	}
}
