/*
 * Helpers for the package writer that turn formatting values into strings: border and underline
 * styles map through switches to names from BookmarkStart.b, highlight colours match by RGB
 * against a fixed palette, and numbers and colours are formatted with invariant rules. Two lookups
 * read inherited settings: paragraph direction walks from the paragraph's own format to its style
 * and then up the style's base-format chain, and a style font size is read from one style found by
 * name. None of these methods changes writer state, so they can be called in any order.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Globalization;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Picks the border name by enum value; Single and Hairline share a branch and so always give
	/// the same name, and any value not listed falls to the default branch.
	/// </summary>
	private string GetBorderStyleName(BorderStyle style)
	{
		switch (style)
		{
		case BorderStyle.None:
			return BookmarkStart.b("", 17);
		case BorderStyle.Single:
		case BorderStyle.Hairline:
			return BookmarkStart.b("", 17);
		case BorderStyle.Thick:
			return BookmarkStart.b("", 17);
		case BorderStyle.Double:
			return BookmarkStart.b("", 17);
		case BorderStyle.Dot:
			return BookmarkStart.b("", 17);
		case BorderStyle.DashLargeGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.DotDash:
			return BookmarkStart.b("", 17);
		case BorderStyle.DotDotDash:
			return BookmarkStart.b("", 17);
		case BorderStyle.Triple:
			return BookmarkStart.b("", 17);
		case BorderStyle.ThinThickSmallGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.ThickThinSmallGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.ThinThickThinSmallGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.ThinThickMediumGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.ThickThinMediumGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.ThinThickThinMediumGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.ThinThickLargeGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.ThickThinLargeGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.ThinThickThinLargeGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.Wave:
			return BookmarkStart.b("", 17);
		case BorderStyle.DoubleWave:
			return BookmarkStart.b("", 17);
		case BorderStyle.DashSmallGap:
			return BookmarkStart.b("", 17);
		case BorderStyle.DashDotStroker:
			return BookmarkStart.b("", 17);
		case BorderStyle.Emboss3D:
			return BookmarkStart.b("", 17);
		case BorderStyle.Engrave3D:
			return BookmarkStart.b("", 17);
		case BorderStyle.Outset:
			return BookmarkStart.b("", 17);
		case BorderStyle.Inset:
			return BookmarkStart.b("", 17);
		case BorderStyle.TwistedLines1:
			return BookmarkStart.b("", 17);
		case BorderStyle.Cleared:
			return BookmarkStart.b("", 17);
		default:
			return BookmarkStart.b("", 17);
		}
	}

	/// <summary>
	/// Picks the underline name by enum value; any value not listed, including an undefined numeric
	/// value, falls to the default branch.
	/// </summary>
	private string GetUnderlineName(UnderlineStyle style)
	{
		switch (style)
		{
		case UnderlineStyle.Single:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.Words:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.Double:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.Dotted:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.Thick:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.Dash:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.DotDash:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.DotDotDash:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.Wavy:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.DottedHeavy:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.DashHeavy:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.DotDashHeavy:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.DotDotDashHeavy:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.WavyHeavy:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.DashLong:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.WavyDouble:
			return BookmarkStart.b("", 10);
		case UnderlineStyle.DashLongHeavy:
			return BookmarkStart.b("", 10);
		default:
			return BookmarkStart.b("", 10);
		}
	}

	/// <summary>
	/// Compares only the R, G and B bytes and ignores alpha and the colour's name. Color's == would
	/// report Color.FromArgb(255, 0, 0) and Color.Red as different because one is a known colour;
	/// this check treats them as equal.
	/// </summary>
	private bool IsSameRgb(System.Drawing.Color first, System.Drawing.Color second)
	{
		if (first.R != second.R)
		{
			return false;
		}
		if (first.G != second.G)
		{
			return false;
		}
		if (first.B != second.B)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Tests the palette in the order written and returns on the first RGB match; a colour matching
	/// none reaches the final return. Because alpha is ignored, Color.FromArgb(128, 0, 0, 255)
	/// matches Blue, and Color.Empty, whose bytes are all zero, matches Black.
	/// </summary>
	private string GetHighlightName(System.Drawing.Color color)
	{
		if (IsSameRgb(color, System.Drawing.Color.Black))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.Blue))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.Cyan))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.Green))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.Magenta))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.Red))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.Yellow))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.White))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.DarkBlue))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.DarkCyan))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.DarkGreen))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.DarkMagenta))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.DarkRed))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.DarkGray))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.LightGray))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.YellowGreen))
		{
			return BookmarkStart.b("", 12);
		}
		if (IsSameRgb(color, System.Drawing.Color.Gold))
		{
			return BookmarkStart.b("", 12);
		}
		return BookmarkStart.b("", 12);
	}

	/// <summary>
	/// Math.Round uses round-half-to-even here, so 2.5 becomes "2" and 3.5 becomes "4". The
	/// invariant culture keeps the digits and minus sign the same on every machine.
	/// </summary>
	public string FormatRounded(float value)
	{
		return ((int)Math.Round(value)).ToString(CultureInfo.InvariantCulture);
	}

	private string ToHexColor(System.Drawing.Color color)
	{
		// Color.Empty gives an empty string rather than a formatted value, so an unset colour
		// stays distinct from black, whose RGB bytes are the same.
		if (color.IsEmpty)
		{
			return string.Empty;
		}
		// Alpha is dropped; the three bytes are each formatted with the same format string and
		// joined in R, G, B order.
		byte r = color.R;
		string text = r.ToString(BookmarkStart.b("", 4));
		r = color.G;
		string text2 = r.ToString(BookmarkStart.b("", 4));
		r = color.B;
		return text + text2 + r.ToString(BookmarkStart.b("", 4));
	}

	/// <summary>
	/// The first format in the chain that has key 1560 set decides the result: the paragraph's own
	/// format, then the style's format, then each BaseFormat in turn. If no format sets it, or the
	/// style is null and the paragraph does not set it, the result is false.
	/// </summary>
	private bool IsBidirectional(WelriTec.Interface.IParagraphStyle style, WelriTec.Formatting.ParagraphFormat format)
	{
		if (format.HasValue(1560))
		{
			return format.IsBidi;
		}
		if (style == null)
		{
			return false;
		}
		if (style.ParagraphFormat.HasValue(1560))
		{
			return style.ParagraphFormat.IsBidi;
		}
		WelriTec.Formatting.ParagraphFormat baseFormat = style.ParagraphFormat.BaseFormat as WelriTec.Formatting.ParagraphFormat;
		while (baseFormat != null)
		{
			if (baseFormat.HasValue(1560))
			{
				return baseFormat.IsBidi;
			}
			// The walk stops when BaseFormat is null or is not a ParagraphFormat, because the
			// as-cast then yields null.
			baseFormat = baseFormat.BaseFormat as WelriTec.Formatting.ParagraphFormat;
		}
		return false;
	}

	/// <summary>
	/// The result is 0 when no style has that name or when its CharacterFormat does not have key
	/// set, so callers cannot tell those cases from a stored size of 0. The key is only tested for
	/// presence; the value returned is always FontSize.
	/// </summary>
	private float GetStyleFontSize(WelriTec.Document document, short key)
	{
		WelriTec.Documents.Style style = document.Styles.FindByName(BookmarkStart.b("", 14));
		float result = 0f;
		if (style != null && style.CharacterFormat.HasValue(key))
		{
			result = style.CharacterFormat.FontSize;
		}
		return result;
	}
}
