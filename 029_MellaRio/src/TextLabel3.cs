/*
 * Holds a label's string, font, colour and alignment, with Bounds and Size left as public fields
 * for callers to fill in.
 */
using System.Drawing;

internal class TextLabel3
{
	internal RectangleF Bounds = new RectangleF(0f, 0f, 0f, 0f);

	internal RunKind Alignment;

	private Font font;

	private string text = "";

	internal SizeF Size;

	private Color foreColor;

	internal TextLabel3(string text, Font font, Color foreColor, RunKind alignment)
	{
		this.text = text;
		this.font = font;
		this.foreColor = foreColor;
		Alignment = alignment;
		// Alignment 2 is replaced by 1 when the text is null or empty, and setting Text later does
		// not repeat this check.
		if (alignment == (RunKind)2 && (text == null || text == ""))
		{
			Alignment = (RunKind)1;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public Font Font
	{
		get
		{
			return font;
		}
		set
		{
			font = value;
		}
	}

	public Color ForeColor
	{
		get
		{
			return foreColor;
		}
		set
		{
			foreColor = value;
		}
	}
}
