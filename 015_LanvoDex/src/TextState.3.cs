/*
 * Text drawing settings with defaults of black fill and stroke, no styling flags set, and
 * FillStrokeText as the mode because it is the enum's zero value.
 */
using System.Drawing;

internal class TextState
{
	internal enum RenderingMode
	{
		FillStrokeText,
		FillText,
		StrokeText
	}

	internal RenderingMode Mode;

	internal string FontName = "";

	internal bool Underlined;

	internal bool Strikethrough;

	internal float FontSize = 12.001f;

	internal bool Bold;

	internal bool Italic;

	internal float CharSpacing;

	internal float WordSpacing;

	internal Color FillColor = Color.Black;

	internal Color StrokeColor = Color.Black;

	internal bool Kerning;

	internal bool Ligatures;

	internal bool Justified;

	internal float LineWidth = 0.001f;
}
