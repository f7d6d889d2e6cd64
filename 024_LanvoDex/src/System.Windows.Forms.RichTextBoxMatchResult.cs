/*
 * A text element with an optional alternate text, which DisplayText returns in place of the main
 * text. Its bounds combine the location from fop with Size. AdjustSize counts the lines of
 * DisplayText, makes the height at least the height those lines need, adds padding to the width,
 * and moves the location by foq.
 */
using System.Drawing;
using LanvoDex.Annotations;

internal partial class MultilineTextBlock : ElementBase
{
	static MultilineTextBlock()
	{
		// Both characters split lines, so "a\r\nb" splits into three pieces and gives a lineCount
		// of 3.
		lineBreaks = new char[2]
		{
			'\n',
			'\r'
		};
		defaultFont = FontFactory2.iql().__n5feceb66ffc86f38d952786c(Pdf3DActivation.b("", 9), 12f, FontStyle.Regular);
	}

	public MultilineTextBlock(PointF location, string text, SizeF textSize, string name)
		: this(location, text, textSize, false, name, string.Empty)
	{
	}

	public MultilineTextBlock(PointF location, string text, SizeF textSize, string name, string alternate)
		: this(location, text, textSize, true, name, alternate)
	{
	}

	public bool HasAlternateText
	{
		get { return hasAlternate; }
	}

	public int Offset
	{
		get { return offset; }
		set { offset = value; }
	}

	public string Text
	{
		get { return text; }
	}

	public string DisplayText
	{
		get
		{
			if (hasAlternate)
			{
				return alternateText;
			}
			return text;
		}
	}

	public FontInfo Font
	{
		get { return font; }
		set { font = value; }
	}

	public SizeF Size
	{
		get { return size; }
		set { size = value; }
	}

	public ArgbColor Border
	{
		get { return border; }
		set { border = value; }
	}

	public override RectangleF GetBounds()
	{
		return new RectangleF(fop(), Size);
	}

	public bool HasMultipleLines
	{
		get { return lineCount > 1; }
	}

	public override void Accept(IElementVisitor visitor)
	{
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
	}

	private void AdjustSize(SizeF textSize)
	{
		float height = textSize.Height;
		float lineHeight = font.fzu();
		// Lines are counted on DisplayText, so when there is an alternate text, that text decides
		// the height.
		string[] lines = DisplayText.Split(lineBreaks);
		lineCount = lines.Length;
		// For example, a line height of 10 with 2 lines needs 23.5. A textSize height of 20 then
		// grows to 23.5, while a height of 30 stays 30.
		float contentHeight = lineHeight * (float)lineCount + 3.5f;
		float width = textSize.Width + 3.5f;
		float newHeight = ((!(contentHeight > height)) ? height : contentHeight);
		Size = new SizeF(width, newHeight);
		// Y shifts by the growth minus 1.75. In the grown example that is 23.5 - 20 - 1.75 = 1.75,
		// and with no growth it is -1.75.
		foq(new PointF(fop().X, fop().Y + Size.Height - height - 1.75f));
	}
}
