// Written from its callers (WT186 S27): the docx readers' positional tab (w:ptab): DocxReader.16.2 and WordXmlReader.7.3
// keep the tab's relativeTo (margin or indent) on the tab stop they add, and mark the tab run they add (WordXmlReader.7.3).
using WelriTec.Documents;

namespace WelriTec
{
	public partial class Tab
	{
		private TabRelativeToPosition m_tabRelativePosition;

		/// <summary>
		/// What a positional tab's position is measured from (w:ptab relativeTo): the margin or the paragraph indent.
		/// </summary>
		internal TabRelativeToPosition TabRelativePosition
		{
			get { return m_tabRelativePosition; }
			set { m_tabRelativePosition = value; }
		}
	}
}

namespace WelriTec.Fields
{
	public partial class TextRange
	{
		private bool m_isPTab;

		/// <summary>
		/// The run is the tab character a positional tab (w:ptab) stands for.
		/// </summary>
		internal bool IsPTab
		{
			get { return m_isPTab; }
			set { m_isPTab = value; }
		}
	}
}
