using WelriTec.Documents;

namespace WelriTec.Fields
{
	/// <summary>
	/// The separator or the end mark of a field in a paragraph.
	/// </summary>
	public partial class FieldMark : ParagraphBase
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

		// The .doc reader's builder (DocumentBuilder.2 WriteFieldSeparator/EndField): a mark in the run format it was read with.
		internal FieldMark(Document doc, WelriTec.Formatting.CharacterFormat format, FieldMarkType type)
			: this(doc, type)
		{
			ApplyCharacterFormat(format);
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
