// Written from its callers: the document's page-layout event, raised as each page is started (DocumentPaginator.StartNewPage; twins DocumentLayouter.3/.4.3 OnPageLayout), with the handler type RenderingHandlers declares.
using WelriTec.Documents.Rendering;

namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// Raised as each page is started during layout; a handler may change the page setup the page is laid out with.
		/// </summary>
		public event PageLayoutHandler PageLayout;

		internal void OnPageLayout(PageLayoutEventArgs args)
		{
			PageLayoutHandler handler = PageLayout;
			if (handler != null)
			{
				handler(this, args);
			}
		}
	}
}
