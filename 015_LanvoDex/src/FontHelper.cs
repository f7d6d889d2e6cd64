/*
 * Turns one WPFFontStyle value into the WPF typeface and text objects used for drawing. The style
 * value is split into two parts: a WPF style, which is italic or not, and a weight, which is bold
 * or not. CreateTypeface combines both conversions with a fixed normal stretch.
 * CreateFormattedText lays text out left to right in the current thread's UI culture.
 */
using System.Windows.Media;
using System.Windows;
using System.Threading;
using LanvoDex.General.Render.Graphics;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Barcode;
using LanvoDex.Bookmarks;
using LanvoDex.Conversion;
using LanvoDex.Conversion.OFD;
using LanvoDex.Conversion.OFD.Exceptions;
using LanvoDex.Conversion.OFD.Fields;
using LanvoDex.Conversion.OFD.Fields.Annotations;
using LanvoDex.Conversion.OFD.Fields.Content;
using LanvoDex.Conversion.OFD.Fields.Outline;
using LanvoDex.Conversion.OFD.Templates;
using LanvoDex.Conversion.PDF.Descriptor;
using LanvoDex.Conversion.PDF.General.PageLayout;
using LanvoDex.Conversion.PDF.General.PageMode;
using LanvoDex.Exporting.Text;
using LanvoDex.Exporting.XML;
using LanvoDex.Fdf;
using LanvoDex.Fields;
using LanvoDex.Forms;
using LanvoDex.Generic;
using LanvoDex.General;

internal static class FontHelper
{
	public static Typeface CreateTypeface(FontFamily family, WPFFontStyle style)
	{
		// Stretch is always normal, so any width information the caller may want is not carried
		// into the typeface.
		return new Typeface(family, ToFontStyle(style), ToFontWeight(style), FontStretches.Normal);
	}

	public static FormattedText CreateFormattedText(string text, Typeface typeface, double size, Brush brush)
	{
		return new FormattedText(text, Thread.CurrentThread.CurrentUICulture, FlowDirection.LeftToRight, typeface, size, brush);
	}

	public static FontStyle ToFontStyle(WPFFontStyle style)
	{
		// Masking with BoldItalic keeps only the bold and italic bits. So Bold maps to upright and
		// BoldItalic maps to italic, and weight is left to ToFontWeight.
		switch (style & WPFFontStyle.BoldItalic)
		{
			case WPFFontStyle.Regular:
				return FontStyles.Normal;
			case WPFFontStyle.Bold:
				return FontStyles.Normal;
			case WPFFontStyle.Italic:
				return FontStyles.Italic;
			case WPFFontStyle.BoldItalic:
				return FontStyles.Italic;
			default:
				return FontStyles.Normal;
		}
	}

	public static FontWeight ToFontWeight(WPFFontStyle style)
	{
		// The value is matched without a mask, so only the four exact values are recognised. A
		// value carrying bits outside BoldItalic falls to the default and gets normal weight.
		switch (style)
		{
			case WPFFontStyle.Regular:
				return FontWeights.Normal;
			case WPFFontStyle.Bold:
				return FontWeights.Bold;
			case WPFFontStyle.Italic:
				return FontWeights.Normal;
			case WPFFontStyle.BoldItalic:
				return FontWeights.Bold;
			default:
				return FontWeights.Normal;
		}
	}
}
