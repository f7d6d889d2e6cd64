using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;


namespace LanvoDex.Lists
{
	/// <summary>
	/// Represents the event arguments for the PdfListBase.BeginItemLayout event.
	/// </summary>
	public class BeginItemLayoutEventArgs
	{
		PdfListItem item;
		PdfPageBase page;

		/// <summary>
		/// Gets the list entry being processed.
		/// </summary>
		/// <value>The item.</value>
		public PdfListItem Item
		{
			get
			{
				return this.item;
			}
		}
		/// <summary>
		/// Gets the current page.
		/// </summary>
		/// <value>The page.</value>
		public PdfPageBase Page
		{
			get
			{
				return this.page;
			}
		}

		internal BeginItemLayoutEventArgs(PdfListItem item, PdfPageBase page)
		{
			this.item = item;
			this.page = page;
		}
	}
	/// <summary>
	/// Represents the event arguments for the PdfListBase.EndItemLayout event.
	/// </summary>
	public class EndItemLayoutEventArgs
	{
		PdfListItem item;
		PdfPageBase page;

		/// <summary>
		/// Gets the list entry being processed.
		/// </summary>
		/// <value>The item.</value>
		public PdfListItem Item
		{
			get
			{
				return this.item;
			}
		}
		/// <summary>
		/// Gets the current page.
		/// </summary>
		/// <value>The page.</value>
		public PdfPageBase Page
		{
			get
			{
				return this.page;
			}
		}

		internal EndItemLayoutEventArgs(PdfListItem item, PdfPageBase page)
		{
			this.item = item;
			this.page = page;
		}


	}

	/// <summary>
	/// Represents the event arguments for the PdfListBase.BeginPageLayout event.
	/// </summary>
	public class ListBeginPageLayoutEventArgs : BeginPageLayoutEventArgs
	{
		readonly PdfListBase list;

		/// <summary>
		/// Gets the list object raising the event.
		/// </summary>
		/// <value>The list.</value>
		public PdfListBase List
		{
			get
			{
				return this.list;
			}
		}

		internal ListBeginPageLayoutEventArgs(RectangleF bounds, PdfPageBase page, PdfListBase list): base(bounds, page)
		{
			this.list = list;
		}
	}

	/// <summary>
	/// Represents the event arguments for the PdfListBase.EndPageLayout event.
	/// </summary>
	public class ListEndPageLayoutEventArgs : EndPageLayoutEventArgs
	{
		readonly PdfListBase list;

		/// <summary>
		/// Gets the list raising the event.
		/// </summary>
		/// <value>The list.</value>
		public PdfListBase List
		{
			get
			{
				return this.list;
			}
		}

		internal ListEndPageLayoutEventArgs(PdfLayoutResult result, PdfListBase list): base(result)
		{
			this.list = list;
		}
	}
}
