using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec.Fields
{
	/// <summary>
	/// A comment anchored in a paragraph: its author and date, and its text.
	/// </summary>
	public partial class Comment : ParagraphBase
	{
		private CommentFormat m_format;

		private Body m_body;

		private WelriTec.Collections.ParagraphItemCollection m_items;

		public Comment(Document doc)
			: base(doc)
		{
			m_format = new CommentFormat(doc);
			m_format.SetOwner(this);
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Comment; }
		}

		public CommentFormat Format
		{
			get { return m_format; }
		}

		/// <summary>
		/// The text of the comment.
		/// </summary>
		public Body Body
		{
			get
			{
				if (m_body == null)
				{
					m_body = new Body(this);
				}
				return m_body;
			}
		}

		/// <summary>
		/// The commented range: the paragraph items the comment covers, which stay in their paragraphs (the readers
		/// DocxReader, SubdocumentWriters add to it, the writers Core.CommentySaveing, RtfExporter.FormFieldsAndComments write it between
		/// the range marks). The comment's own text is <see cref="Body" />.
		/// </summary>
		public WelriTec.Collections.ParagraphItemCollection Items
		{
			get
			{
				if (m_items == null)
				{
					m_items = new WelriTec.Collections.ParagraphItemCollection(Document, true);
				}
				return m_items;
			}
		}

		/// <summary>
		/// The marks where the commented text starts and ends.
		/// </summary>
		public CommentMark CommentMarkStart { get; set; }

		public CommentMark CommentMarkEnd { get; set; }

		protected override object CloneImpl()
		{
			Comment clone = (Comment)base.CloneImpl();
			clone.m_format = new CommentFormat(clone.Document);
			clone.m_format.SetOwner(clone);
			clone.m_format.Author = m_format.Author;
			clone.m_format.Initial = m_format.Initial;
			clone.m_format.DateTime = m_format.DateTime;
			clone.m_body = null;
			clone.m_items = null;
			if (m_body != null)
			{
				clone.m_body = (Body)m_body.Clone();
				clone.m_body.SetOwner(clone);
			}
			return clone;
		}
	}
}
