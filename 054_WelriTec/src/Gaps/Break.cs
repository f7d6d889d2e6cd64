using WelriTec.Documents;
using WelriTec.Fields;

namespace WelriTec
{
	/// <summary>
	/// A page, column or line break in a paragraph.
	/// </summary>
	public class Break : ParagraphBase
	{
		private BreakType m_breakType;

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
	}
}
