/*
 * Adds a list to the base page-layout event data; the bounds and page go to the base constructor,
 * and the list is stored here.
 */
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Lists
{
	public class ListBeginPageLayoutEventArgs : BeginPageLayoutEventArgs
	{
		private PdfListBase list;
		public PdfListBase List
		{
			get
			{
				return this.list;
			}
		}
		internal ListBeginPageLayoutEventArgs(RectangleF bounds, PdfPageBase page, PdfListBase list) : base(bounds, page)
		{
			this.list = list;
		}
	}
}
