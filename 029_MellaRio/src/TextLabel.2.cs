/*
 * Holds a label's text, font, color, width (100 by default), indent and flags for an AxisScale2
 * owner. The font is cloned from the owner on first use. Indent and auto spacing are linked: an
 * explicit indent turns auto spacing off, and auto spacing hides the indent. GetLineHeight
 * measures the current font, and Dispose releases it.
 */
using System;
using System.Drawing;

internal class TextLabel : CellWriter2
{
	private AxisScale2 owner;

	private Font font;

	private Color foreColor;

	private string text;

	private int width;

	private int indent;

	private bool enabled;

	private int index;

	private bool disposed;

	private bool visible = true;

	private bool autoSpacing = true;

	internal TextLabel(AxisScale2 owner)
	{
		this.owner = owner;
		foreColor = Color.Black;
		text = "";
		width = 100;
		indent = 0;
	}

	internal AxisScale2 Owner()
	{
		return owner;
	}

	public Font GetFont()
	{
		if (font == null)
		{
			// On the first call the owner's font is cloned and its color copied in. This
			// overwrites any color set earlier, unless SetFont supplied a font first.
			font = ChartRenderHelper.CloneFont(Owner().ncy().GetFont());
			SetForeColor(owner.ncy().GetFontColor());
		}
		return font;
	}

	public void SetFont(Font value)
	{
		font = value;
	}

	public Color GetForeColor()
	{
		return foreColor;
	}

	public void SetForeColor(Color value)
	{
		foreColor = value;
	}

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	public bool GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public int GetWidth()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
	}

	public int GetIndent()
	{
		// While autoSpacing is on, which is the default, the indent reads as 0 whatever is stored.
		if (autoSpacing)
		{
			return 0;
		}
		return indent;
	}

	public void SetIndent(int value)
	{
		indent = value;
		// SetIndent(5) turns auto spacing off, so GetIndent then returns 5.
		autoSpacing = false;
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public bool GetAutoSpacing()
	{
		return autoSpacing;
	}

	public void SetAutoSpacing(bool value)
	{
		autoSpacing = value;
		if (value)
		{
			// The indent is cleared here, so turning auto spacing off again later yields 0, not
			// the old value.
			indent = 0;
		}
	}

	internal int GetIndex()
	{
		return index;
	}

	internal void SetIndex(int value)
	{
		index = value;
	}

	internal float GetLineHeight()
	{
		// GetFont may trigger the lazy clone before measuring. The measurement passes through
		// CeilingToInt.
		return ChartRenderHelper.CeilingToInt(owner.ncy().__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(GetFont()));
	}

	~TextLabel()
	{
		Dispose5(false);
	}

	public void Dispose()
	{
		Dispose5(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose5(bool disposing)
	{
		if (!disposed)
		{
			if (disposing && font != null)
			{
				// Any font held is disposed here, including one passed in through SetFont.
				font.Dispose();
			}
			disposed = true;
		}
	}
}
