/*
 * Passes a layout result to the base event data and stores a list alongside it, readable through
 * List.
 */
using LanvoDex.Graphics;

namespace LanvoDex.Lists
{
	public class ListEndPageLayoutEventArgs : EndPageLayoutEventArgs
	{
		
		private PdfListBase list;

		
		public PdfListBase List
		{
			get
			{
				return this.list;
			}
		}

		internal ListEndPageLayoutEventArgs(PdfLayoutResult result, PdfListBase list) : base(result)
		{
			this.list = list;
        }
	}
}
