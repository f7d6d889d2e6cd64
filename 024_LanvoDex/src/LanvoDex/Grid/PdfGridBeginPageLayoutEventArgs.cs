/*
 * Event data for grid layout beginning a page: the rectangle and page go to the base class, while
 * the start row index is kept here.
 */
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

namespace LanvoDex.Grid
{
	public class PdfGridBeginPageLayoutEventArgs : BeginPageLayoutEventArgs
	{
		#region Fields

		private int startRowIndex = -1;

		#endregion

		#region Properties

		public int StartRowIndex
		{
			get
			{
				return this.startRowIndex;
			}
		}

		#endregion

		#region Constructor
				
		internal PdfGridBeginPageLayoutEventArgs(RectangleF rect, PdfPageBase page, int startRowIndex)
			:base(rect, page)
		{
			// Overwrites the -1 default, so StartRowIndex returns the caller's value.
			this.startRowIndex = startRowIndex;
		}

		#endregion
	}
}
