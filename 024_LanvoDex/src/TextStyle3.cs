/*
 * Plain text-style record whose constructor sets a font name from PdfNamedAction.DecodeString,
 * size 12.001, black fill and stroke, and line width 0.001, leaving the flags false, spacing zero
 * and RenderMode at FillStrokeText, the enum's first value.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextStyle3
{
	internal enum RenderingMode
	{
		FillStrokeText,
		FillText,
		StrokeText
	}

	internal RenderingMode RenderMode;

	internal string FontName;

	internal bool IsBold;

	internal bool IsItalic;

	internal float FontSize;

	internal bool IsKnockout;

	internal bool IsOutlined;

	internal float CharSpacing;

	internal float WordSpacing;

	internal Color FillColor;

	internal Color StrokeColor;

	internal bool IsUnderlined;

	internal bool IsStrikethrough;

	internal bool HasClip;

	internal float LineWidth;

	public TextStyle3()
	{
		int num = 13;
		FontName = LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
		FontSize = 12.001f;
		FillColor = Color.Black;
		StrokeColor = Color.Black;
		LineWidth = 0.001f;
	}
}
