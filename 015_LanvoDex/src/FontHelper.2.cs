/*
 * Converts the program's WPFFontStyle flags into WPF's separate style and weight values, and
 * builds Typeface and FormattedText objects from them. CreateTypeface splits one flag value
 * through the two converters and always uses normal stretch. CreateFormattedText lays text out
 * left to right in the current thread's UI culture.
 */
using LanvoDex.General.Render.Graphics;
using System.Threading;
using System.Windows;
using System.Windows.Media;

internal static class FontHelper
{
	public static Typeface CreateTypeface(FontFamily fontFamily, WPFFontStyle fontStyle)
	{
		FontStyle style = FontHelper.ToFontStyle(fontStyle);
		FontWeight weight = FontHelper.ToFontWeight(fontStyle);
		FontStretch stretch = FontStretches.Normal;
		return new Typeface(fontFamily, style, weight, stretch);
	}

	public static FormattedText CreateFormattedText(string text, Typeface typeface, double emSize, Brush foreground)
	{
		return new FormattedText(text, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, typeface, emSize, foreground);
	}

	public static FontStyle ToFontStyle(WPFFontStyle fontStyle)
	{
		// Masking with BoldItalic keeps only the bits of that value, so other bits cannot change
		// the result. For example, Bold gives Normal style, while Italic and BoldItalic give
		// Italic.
		switch (fontStyle & WPFFontStyle.BoldItalic)
		{
		case WPFFontStyle.Regular:
		case WPFFontStyle.Bold:
			return FontStyles.Normal;
		case WPFFontStyle.Italic:
		case WPFFontStyle.BoldItalic:
			return FontStyles.Italic;
		default:
			return FontStyles.Normal;
		}
	}

	public static FontWeight ToFontWeight(WPFFontStyle fontStyle)
	{
		// Unlike ToFontStyle, the value is not masked, so any value outside the four listed cases
		// falls to default and gives Normal weight.
		switch (fontStyle)
		{
		case WPFFontStyle.Regular:
		case WPFFontStyle.Italic:
			return FontWeights.Normal;
		case WPFFontStyle.Bold:
		case WPFFontStyle.BoldItalic:
			return FontWeights.Bold;
		default:
			return FontWeights.Normal;
		}
	}
}
