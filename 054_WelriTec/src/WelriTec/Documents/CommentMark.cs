using WelriTec.Fields;

namespace WelriTec.Documents
{
	/// <summary>
	/// Where the text a comment is about starts or ends in a paragraph.
	/// </summary>
	public partial class CommentMark : ParagraphBase
	{
		private int m_commentId;

		private CommentMarkType m_type;

		public CommentMark(Document doc, int commentId, CommentMarkType type)
			: base(doc)
		{
			m_commentId = commentId;
			m_type = type;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.CommentMark; }
		}

		public int CommentId
		{
			get { return m_commentId; }
			set { m_commentId = value; }
		}

		public CommentMarkType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}
	}
}
