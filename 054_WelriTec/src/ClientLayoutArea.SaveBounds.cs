// Layout area members the paragraph layouter (ListParagraphLayout.2) calls, as 055 LayoutArea.2.cs SetStatBottom and SaveCurrentBounds.
internal partial class ClientLayoutArea
{
	/// <summary>
	/// Uses up the active area (its top moves to its bottom), after a paragraph with a break after it (SetStatBottom).
	/// </summary>
	internal void hvr()
	{
		hvq(m_bounds.Bottom);
	}

	/// <summary>
	/// Gives the active area back the whole client area (SaveCurrentBounds), when a line moved its left edge.
	/// </summary>
	internal void hvq()
	{
		m_bounds = m_currentBounds;
	}
}
