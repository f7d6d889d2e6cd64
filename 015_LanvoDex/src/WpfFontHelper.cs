/*
 * Maps the library's WPFFontStyle flags onto WPF typeface settings, splitting italic into
 * FontStyle and bold into FontWeight, always with normal stretch, and builds left-to-right
 * FormattedText in the thread's current UI culture.
 */
using System.Threading;
using System.Windows;
using System.Windows.Media;
using LanvoDex.General.Render.Graphics;

internal static class WpfFontHelper
{
	public static Typeface CreateTypeface(FontFamily fontFamily, WPFFontStyle fontStyle)
	{
		FontStyle style = WpfFontHelper.ToFontStyle(fontStyle);
		FontWeight weight = WpfFontHelper.ToFontWeight(fontStyle);
		FontStretch normal = FontStretches.Normal;
		return new Typeface(fontFamily, style, weight, normal);
	}

	public static FormattedText CreateFormattedText(string text, Typeface typeface, double emSize, Brush foreground)
	{
		return new FormattedText(text, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, typeface, emSize, foreground);
	}

	public static FontStyle ToFontStyle(WPFFontStyle fontStyle)
	{
		// Masking with BoldItalic drops other bits before comparing, so bold alone yields Normal
		// here and the boldness comes from ToFontWeight instead.
		WPFFontStyle wpffontStyle = fontStyle & WPFFontStyle.BoldItalic;
		WPFFontStyle wpffontStyle2 = wpffontStyle;
		if (wpffontStyle2 == WPFFontStyle.Regular)
		{
			return FontStyles.Normal;
		}
		if (wpffontStyle2 == WPFFontStyle.Bold)
		{
			return FontStyles.Normal;
		}
		if (wpffontStyle2 == WPFFontStyle.Italic)
		{
			return FontStyles.Italic;
		}
		if (wpffontStyle2 != WPFFontStyle.BoldItalic)
		{
			return FontStyles.Normal;
		}
		return FontStyles.Italic;
	}

	public static FontWeight ToFontWeight(WPFFontStyle fontStyle)
	{
		// The value is compared unmasked, so any value besides the four exact ones, including one
		// with other bits set, gets Normal.
		if (fontStyle == WPFFontStyle.Regular)
		{
			return FontWeights.Normal;
		}
		if (fontStyle == WPFFontStyle.Bold)
		{
			return FontWeights.Bold;
		}
		if (fontStyle == WPFFontStyle.Italic)
		{
			return FontWeights.Normal;
		}
		if (fontStyle != WPFFontStyle.BoldItalic)
		{
			return FontWeights.Normal;
		}
		return FontWeights.Bold;
	}
}
