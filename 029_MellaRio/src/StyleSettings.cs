/*
 * Bag of style attributes kept as raw strings plus a Color for the fill; nothing here parses them,
 * and FillColor starts as Color.Empty rather than black.
 */
using System.Drawing;

internal class StyleSettings
{
	internal string Name;

	internal string FontName;

	internal string FontSize;

	internal string FontStyle;

	internal string Underline;

	internal string ForeColor;

	internal string BackColor;

	internal string Alignment;

	internal string NumberFormat;

	internal string PatternName;

	internal string HyperlinkText;

	internal string Comment;

	internal Color FillColor = Color.Empty;

	internal string Prefix;

	internal string Suffix;

	internal string Tag;
}
