// Written from its callers (DocumentPaginator.3 TryRender, DocumentPaginator.4 RemoveTemporaryIfFields; twins DocumentLayouter.2/.3)
// for WT170: the lists one layout pass gathers on the document, cleared before each pass.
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
	}
}
