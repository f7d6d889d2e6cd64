using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// A tab stop of a paragraph: position in points, alignment and leader. DeletePosition is the position of an
	/// inherited tab stop this one clears.
	/// </summary>
	public partial class Tab : OwnerHolder
	{
		private float m_position;

		private TabJustification m_justification;

		private TabLeader m_tabLeader;

		private float m_deletePosition;

		private bool m_isPTab;

		public Tab(Document doc)
			: base(doc)
		{
		}

		public Tab(Document doc, float position, TabJustification justification, TabLeader leader)
			: base(doc)
		{
			m_position = position;
			m_justification = justification;
			m_tabLeader = leader;
		}

		public float Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		public TabJustification Justification
		{
			get { return m_justification; }
			set { m_justification = value; }
		}

		public TabLeader TabLeader
		{
			get { return m_tabLeader; }
			set { m_tabLeader = value; }
		}

		public float DeletePosition
		{
			get { return m_deletePosition; }
			set { m_deletePosition = value; }
		}

		/// <summary>
		/// The tab stop stands for a positional tab (w:ptab) the reader met: its position is set from the
		/// section's text width once the document is read (DocxReader.ApplyParagraphTabs).
		/// </summary>
		internal bool IsPTab
		{
			get { return m_isPTab; }
			set { m_isPTab = value; }
		}
	}
}
