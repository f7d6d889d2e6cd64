using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// The end of a bookmark; the bookmark start of the same name opens it.
	/// </summary>
	public partial class BookmarkEnd : WelriTec.Fields.ParagraphBase
	{
		private string m_name;

		public BookmarkEnd(Document doc, string name)
			: base(doc)
		{
			m_name = name;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.BookmarkEnd; }
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}
	}
}
