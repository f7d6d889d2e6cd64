/*
 * Extends the layout format with what a field needs when laid out as a text range: its parent
 * container, the range, a position index, line-edge flags, visibility and a measured flag.
 * ResetLayout first runs the inherited reset, which clears base layout info, font and style, and
 * then resets and detaches the range.
 */
using WelriTec.Fields;

/// <summary>
/// Layout information of a field rendered as a text range.
/// </summary>
internal class FieldLayoutInfo : DisposableFormat
{
	#region Fields

	ParentContainer m_parentContainer;
	TextRange m_range;
	bool m_isMeasured;
	int m_index;
	bool m_isFirstOnLine;
	bool m_isLastOnLine;
	bool m_isVisible;
	string m_text;

	#endregion

	#region Construction

	public FieldLayoutInfo(ElementType2 elementType)
		: base(elementType)
	{
		// An index of -1 means none has been assigned yet; fields start visible with empty text.
		m_index = -1;
		m_isVisible = true;
		m_text = string.Empty;
	}

	#endregion

	#region Methods

	public ParentContainer GetParentContainer()
	{
		return m_parentContainer;
	}

	public void SetParentContainer(ParentContainer parentContainer)
	{
		m_parentContainer = parentContainer;
	}

	public TextRange GetRange()
	{
		return m_range;
	}

	public void SetRange(TextRange range)
	{
		m_range = range;
	}

	internal bool GetIsMeasured()
	{
		return m_isMeasured;
	}

	internal void SetIsMeasured(bool value)
	{
		m_isMeasured = value;
	}

	public int GetIndex()
	{
		return m_index;
	}

	public void SetIndex(int index)
	{
		m_index = index;
	}

	public bool GetIsFirstOnLine()
	{
		return m_isFirstOnLine;
	}

	public void SetIsFirstOnLine(bool value)
	{
		m_isFirstOnLine = value;
	}

	public bool GetIsLastOnLine()
	{
		return m_isLastOnLine;
	}

	public void SetIsLastOnLine(bool value)
	{
		m_isLastOnLine = value;
	}

	public bool GetIsVisible()
	{
		return m_isVisible;
	}

	public void SetIsVisible(bool value)
	{
		m_isVisible = value;
	}

	public override void ResetLayout()
	{
		base.ResetLayout();
		// Ranges never set or already detached by an earlier reset are skipped, so a second call
		// does nothing more here.
		if (m_range != null)
		{
			m_range.ResetLayoutInfo();
			m_range = null;
		}
	}

	#endregion
}
