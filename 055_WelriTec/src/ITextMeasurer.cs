/*
 * Measures the drawn size of a string in given font data.
 */
using System.Drawing;

internal interface ITextMeasurer
{
	SizeF MeasureString(FontData font, string text);
}
