/*
 * A text shape whose shown string is its text or, when built with the alt-text constructor, the
 * alternate text. FitToArea counts the lines of the shown string and resizes the element to hold
 * them. That count is what HasMultipleLines reads, so it stays 0 until FitToArea has run.
 */
using System;
using System.Drawing;

internal partial class TextElement2 : ShapeBase
{
	private static char[] lineBreaks;

	private static FontMetrics defaultFont;

	private bool useAltText;

	private string altText;

	private string text;

	private FontMetrics font;

	private ArgbColor color;

	private int lineCount;

	private int rotation;

	private SizeF size;

	static TextElement2()
	{
		lineBreaks = new char[2] { '\n', '\r' };
		defaultFont = FontResolver.GetInstance().__n5feceb66ffc86f38d952786c("Arial", 12f, FontStyle.Regular);
	}

	public TextElement2(PointF location, string text, SizeF size, string name)
		: this(location, text, size, false, name, string.Empty)
	{
	}

	public TextElement2(PointF location, string text, SizeF size, string name, string altText)
		: this(location, text, size, true, name, altText)
	{
	}

	public bool GetUseAltText()
	{
		return useAltText;
	}

	public int GetRotation()
	{
		return rotation;
	}

	public void SetRotation(int value)
	{
		rotation = value;
	}

	public string GetText()
	{
		return text;
	}

	public string GetDisplayText()
	{
		if (useAltText)
		{
			return altText;
		}
		return text;
	}

	public FontMetrics GetFont()
	{
		return font;
	}

	public void SetFont(FontMetrics value)
	{
		font = value;
	}

	public SizeF GetSize()
	{
		return size;
	}

	public void SetSize(SizeF value)
	{
		size = value;
	}

	public ArgbColor GetColor()
	{
		return color;
	}

	public void SetColor(ArgbColor value)
	{
		color = value;
	}

	public override RectangleF GetBounds()
	{
		return new RectangleF(kkd(), GetSize());
	}

	public bool HasMultipleLines()
	{
		return lineCount > 1;
	}

	public override void Accept(Dispatcher dispatcher)
	{
		dispatcher.Visit(this);
	}

	private void FitToArea(SizeF area)
	{
		float height = area.Height;
		float lineHeight = font.Size();
		// Splitting on '\n' and '\r' separately makes "\r\n" two breaks, so "a\r\nb" yields three
		// entries and a lineCount of 3.
		string[] lines = GetDisplayText().Split(lineBreaks);
		lineCount = lines.Length;
		float textHeight = (float)lineCount * lineHeight + 3.5f;
		float width = area.Width + 3.5f;
		// Takes the larger of the needed and the available height: 3 lines at font size 10 need
		// 33.5, which beats an area height of 20.
		float newHeight = ((!(textHeight <= height)) ? textHeight : height);
		SetSize(new SizeF(width, newHeight));
		// Moves Y by newHeight - height - 1.75, which is 11.75 in that example.
		kke(new PointF(kkd().X, kkd().Y + GetSize().Height - height - 1.75f));
	}
}
