using WelriTec.Documents;

namespace WelriTec.Fields
{
	/// <summary>
	/// The separator or the end mark of a field in a paragraph.
	/// </summary>
	public class FieldMark : ParagraphBase
	{
		private FieldMarkType m_type;

		public FieldMark(Document doc)
			: this(doc, FieldMarkType.FieldEnd)
		{
		}

		public FieldMark(Document doc, FieldMarkType type)
			: base(doc)
		{
			m_type = type;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.FieldMark; }
		}

		public FieldMarkType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}
	}
}
