// Written from its callers: the document property writers DocumentPropertyWriter2.2 (WordML; also
// DocumentPropertyWriter.2, DocumentInfoWriter, DocumentPropertyWriter2) walk the custom properties by position, in the order
// they were added (as FormatBase reads its property table by index).
namespace WelriTec
{
	public partial class CustomDocumentProperties
	{
		public DocumentProperty this[int index]
		{
			get { return System.Linq.Enumerable.ElementAt(m_customHash.Values, index); }
		}
	}
}
