using WelriTec.Documents;
using WelriTec.Fields;

namespace WelriTec
{
	/// <summary>
	/// A page, column or line break in a paragraph.
	/// </summary>
	public partial class Break : ParagraphBase
	{
		private BreakType m_breakType;

		private TextRange m_textRange;

		public Break(Document doc)
			: this(doc, BreakType.LineBreak)
		{
		}

		public Break(Document doc, BreakType breakType)
			: base(doc)
		{
			m_breakType = breakType;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Break; }
		}

		public BreakType BreakType
		{
			get { return m_breakType; }
		}

		/// <summary>
		/// The break as a run: its character (line break U+000B, page break U+000C, column break U+000E, unless a
		/// reader sets another) and the character format the readers give the break and the layout measures it by.
		/// It stands in the break's paragraph, so unset values come from the paragraph mark's format.
		/// </summary>
		public TextRange TextRange
		{
			get
			{
				if (m_textRange == null)
				{
					m_textRange = new TextRange(Document);
					m_textRange.Text = m_breakType == BreakType.PageBreak ? "\f" : m_breakType == BreakType.ColumnBreak ? "\u000E" : "\v";
				}
				if (m_textRange.OwnerBase != OwnerBase)
				{
					m_textRange.SetOwner(OwnerBase);
				}
				return m_textRange;
			}
		}

		protected override object CloneImpl()
		{
			Break clone = (Break)base.CloneImpl();
			if (m_textRange != null)
			{
				clone.m_textRange = (TextRange)m_textRange.Clone();
			}
			return clone;
		}
	}
}
