// Written from its callers (DocumentPaginator.RenderPageRange TryRender, DocumentPaginator.StartNewPage RemoveTemporaryIfFields; the names as in the
// twins DocumentLayouter.2/.3, which hold the IF-field list as Document.IfFieldResult in DocumentLayouter.4.3): the
// lists a layout pass gathers on the document.
using System.Collections.Generic;

namespace WelriTec
{
	internal class LayoutVariables
	{
		private readonly Document m_document;

		// The paragraphs and items an IF field put in for its result while the document was laid out (each flagged
		// IsAddForIfField); the paginator takes them out again when it is done.
		private readonly List<DocumentObject> m_ifFieldParagraphs = new List<DocumentObject>();

		internal LayoutVariables(Document document)
		{
			m_document = document;
		}

		internal List<DocumentObject> GetIfFieldParagraphs()
		{
			return m_ifFieldParagraphs;
		}

		// Before each pass: as the twins DocumentLayouter.3.2 RenderToImage and .3.3 LayoutDocument clear the document's
		// DocObject and IfFieldResult lists.
		internal void Reset()
		{
			m_document.DocObject.Clear();
			m_ifFieldParagraphs.Clear();
		}
	}
}
