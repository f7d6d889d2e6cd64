// Written from its callers (DocumentPaginator.RenderPageRange TryRender, DocumentPaginator.StartNewPage RemoveTemporaryIfFields; twins DocumentLayouter.2/.3):
// the lists one layout pass gathers on the document, cleared before each pass; and (DocumentPaginator.RenderPages AddPageToDocument;
// twins DocumentLayouter.2.3 and PageLayouter.2 OnPageRendered) the event raised for each rendered page.
namespace WelriTec
{
	public partial class Document
	{
		private LayoutVariables m_layoutVariables;

		internal LayoutVariables LayoutVariables
		{
			get
			{
				if (m_layoutVariables == null)
				{
					m_layoutVariables = new LayoutVariables(this);
				}
				return m_layoutVariables;
			}
		}

		/// <summary>
		/// Raised as each page is rendered to an image (with the ChangedEventHandler Interfaces.2 declares).
		/// </summary>
		internal event ChangedEventHandler PageRendered;

		internal void AddPageDescriptor(PageDescriptor descriptor)
		{
			ChangedEventHandler handler = PageRendered;
			if (handler != null)
			{
				handler(this, descriptor);
			}
		}
	}
}
