/*
 * Holds per-element layout state on top of LayoutProperties: a spacing value, a font, a style and
 * flags for selected, enabled and highlighted. Plain getter and setter pairs read and write the
 * fields. ResetLayout clears the base layout info and then drops the font and style references
 * through ClearResources.
 */
using System;
using System.Drawing;

/// <summary>
/// Layout properties that hold a font and a style which can be released.
/// </summary>
internal class DisposableFormat : LayoutProperties, IDisposable
{
	#region Fields

	float m_spacing;
	Font m_font;
	bool m_isSelected;
	bool m_isEnabled;
	bool m_isHighlighted;
	LayoutStyle m_style;

	#endregion

	#region Construction

	public DisposableFormat(ElementType2 elementType)
		: base(elementType)
	{
		// Both constructors start the element enabled, while selected and highlighted stay false
		// and spacing stays zero.
		m_isEnabled = true;
	}

	public DisposableFormat()
	{
		m_isEnabled = true;
	}

	#endregion

	#region Methods

	public float GetSpacing()
	{
		return m_spacing;
	}

	public void SetSpacing(float spacing)
	{
		m_spacing = spacing;
	}

	public Font GetFont()
	{
		return m_font;
	}

	public void SetFont(Font font)
	{
		m_font = font;
	}

	public bool GetIsSelected()
	{
		return m_isSelected;
	}

	public void SetIsSelected(bool value)
	{
		m_isSelected = value;
	}

	public bool GetIsEnabled()
	{
		return m_isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		m_isEnabled = value;
	}

	public bool GetIsHighlighted()
	{
		return m_isHighlighted;
	}

	public void SetIsHighlighted(bool value)
	{
		m_isHighlighted = value;
	}

	public LayoutStyle GetStyle()
	{
		return m_style;
	}

	public void SetStyle(LayoutStyle style)
	{
		m_style = style;
	}

	/// <summary>
	/// The base layout info is cleared first, then the font and style references; overrides that
	/// call this get both steps.
	/// </summary>
	public override void ResetLayout()
	{
		base.ResetLayoutInfo();
		ClearResources();
	}

	/// <summary>
	/// Releases the references to the font and the style.
	/// </summary>
	public void ClearResources()
	{
		// The Font object is not disposed here, only no longer referenced by this instance.
		m_font = null;
		m_style = null;
	}

	#endregion
}
