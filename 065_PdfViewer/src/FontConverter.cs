/*
 * Converts the viewer's font style flags into WPF style and weight values for building typefaces.
 * It also reads font metrics from the descriptor that FontEngineRegistry returns for a family and
 * style.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Spire.PdfViewer.SL.SLSystem.Drawing;
using FontFamily = System.Windows.Media.FontFamily;
using FontStyle = Spire.PdfViewer.SL.SLSystem.Drawing.FontStyle;
using Typeface = Spire.PdfViewer.SL.SLSystem.Text.Typeface;

internal static class FontConverter
{
	public static Typeface CreateTypeface(FontFamily A_0, FontStyle A_1)
	{
		System.Windows.FontStyle style = ToWpfFontStyle(A_1);
		FontWeight weight = ToWpfFontWeight(A_1);
		return new Typeface(A_0, style, weight, FontStretches.Normal);
	}

	public static System.Windows.FontStyle ToWpfFontStyle(FontStyle A_0)
	{
		// Masking with BoldItalic keeps only the bits it shares, so the italic part alone decides
		// the result: BoldItalic maps to Italic while Bold maps to Normal.
		switch (A_0 & FontStyle.BoldItalic)
		{
		case FontStyle.Regular:
		case FontStyle.Bold:
			return FontStyles.Normal;
		case FontStyle.Italic:
		case FontStyle.BoldItalic:
			return FontStyles.Italic;
		default:
			return FontStyles.Normal;
		}
	}

	public static FontWeight ToWpfFontWeight(FontStyle A_0)
	{
		// The raw value is matched without masking, so only the four exact values are told apart;
		// any other value falls to the default and yields Normal.
		switch (A_0)
		{
		case FontStyle.Italic:
		case FontStyle.Regular:
			return FontWeights.Normal;
		case FontStyle.Bold:
		case FontStyle.BoldItalic:
			return FontWeights.Bold;
		default:
			return FontWeights.Normal;
		}
	}

	public static int GetMetric(XFontFamily A_0, FontStyle A_1, GWV A_2)
	{
		XFontMetrics fontMetrics = FontEngineRegistry.GetInstance().GetDescriptor(A_0, A_1).Metrics();
		switch (A_2)
		{
		case GWV.GetCellAscent:
			return fontMetrics.Ascent;
		case GWV.GetCellDescent:
			// Math.Abs keeps the returned descent non-negative whatever sign the metrics use.
			return Math.Abs(fontMetrics.Descent);
		case GWV.GetEmHeight:
			return fontMetrics.CapHeight;
		case GWV.GetLineSpacing:
			// Example: ascent 800, descent -200 and leading 100 give 800 + 200 + 100 = 1100.
			return fontMetrics.Ascent + Math.Abs(fontMetrics.Descent) + fontMetrics.Leading;
		case GWV.IsStyleAvailable:
		{
			foreach (Typeface item in new List<Typeface>(FontFamilyHelper.GetTypefaces(A_0.Family)))
			{
				System.Diagnostics.Debugger.Break();
			}
			return 1;
		}
		}
		return 0;
	}
}
