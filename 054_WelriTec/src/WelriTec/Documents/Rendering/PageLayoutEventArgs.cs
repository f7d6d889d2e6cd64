// Written from its callers: the argument the document's page-layout event hands over as each page is started (DocumentPaginator.StartNewPage/PageLayouter.4/DocumentLayouter.3 StartNewPage, RenderingHandlers PageLayoutHandler); a handler may change the page setup the section is laid out with.
using System;

namespace WelriTec.Documents.Rendering
{
	public class PageLayoutEventArgs : EventArgs
	{
		/// <summary>
		/// The index of the page being started.
		/// </summary>
		public int PageIndex { get; set; }

		/// <summary>
		/// The page setup the page is laid out with.
		/// </summary>
		public WelriTec.PageSetup PageSetup { get; set; }
	}
}
