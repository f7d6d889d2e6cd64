/*
 * Read-only event data holding a list item and a page, both fixed by the constructor.
 */
namespace LanvoDex.Lists
{
	public class BeginItemLayoutEventArgs
	{
	
		private PdfListItem item;
	
		public PdfListItem Item
		{
			get
			{
				return this.item;
			}
		}
		
		private PdfPageBase page;
	
		public PdfPageBase Page
		{
			get
			{
				return this.page;
			}
		}
		/// <summary>
		/// Internal, so only this assembly creates these arguments.
		/// </summary>
		internal BeginItemLayoutEventArgs(PdfListItem item, PdfPageBase page)
		{
			this.item = item;
			this.page = page;
		}
	}
}
