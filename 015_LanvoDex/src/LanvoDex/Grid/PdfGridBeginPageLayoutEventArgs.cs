/*
 * Page-begin layout event arguments that also expose a read-only row index, passing bounds and
 * page to the base.
 */
using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;
using Spire.License;
using LanvoDex.Interactive.Annotations;
using LanvoDex.Interactive.Forms.Annotations;

namespace LanvoDex.Grid
{
	public class PdfGridBeginPageLayoutEventArgs : BeginPageLayoutEventArgs
	{
		private int startRowIndex;

		public int StartRowIndex
		{
			get
			{
				return startRowIndex;
			}
		}

		/// <summary>
		/// Internal, so only this assembly creates these; startRow is stored without range checks.
		/// </summary>
		internal PdfGridBeginPageLayoutEventArgs(RectangleF bounds, PdfPageBase page, int startRow)
			: base(bounds, page)
		{
			startRowIndex = startRow;
		}
	}
}
