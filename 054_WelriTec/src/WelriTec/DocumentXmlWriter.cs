/*
 * Helpers turn formatting values into strings: border and underline styles and colors become texts
 * produced by ClipboardData.b, and floats and colors become numeric or per-channel text. Two
 * lookups resolve values through inheritance. IsParagraphBidi walks from a paragraph's own format
 * to its style and then up the style's BaseFormat chain. GetStyleFontSize reads a font size from
 * one named document style. None of these methods keeps state, so they can be called in any order.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using ClipboardData = Spire.CompoundFile.Doc.ClipboardData;

namespace WelriTec
{
	internal partial class DocumentXmlWriter : IDisposable
	{
		/// <summary>
		/// Each enum member maps to its own ClipboardData.b result, and unlisted values fall to the
		/// default branch, so a new BorderStyle member needs its own case to get distinct text.
		/// </summary>
		private string BorderStyleToString(BorderStyle borderStyle)
		{
			switch (borderStyle)
			{
			case BorderStyle.None:
				return ClipboardData.b("", 12);
			// Single and Hairline share one case, so both produce the same text.
			case BorderStyle.Single:
			case BorderStyle.Hairline:
				return ClipboardData.b("", 12);
			case BorderStyle.Thick:
				return ClipboardData.b("", 12);
			case BorderStyle.Double:
				return ClipboardData.b("", 12);
			case BorderStyle.Dot:
				return ClipboardData.b("", 12);
			case BorderStyle.DashLargeGap:
				return ClipboardData.b("", 12);
			case BorderStyle.DotDash:
				return ClipboardData.b("", 12);
			case BorderStyle.DotDotDash:
				return ClipboardData.b("", 12);
			case BorderStyle.Triple:
				return ClipboardData.b("", 12);
			case BorderStyle.ThinThickSmallGap:
				return ClipboardData.b("", 12);
			case BorderStyle.ThinThinSmallGap:
				return ClipboardData.b("", 12);
			case BorderStyle.ThinThickThinSmallGap:
				return ClipboardData.b("", 12);
			case BorderStyle.ThinThickMediumGap:
				return ClipboardData.b("", 12);
			case BorderStyle.ThickThinMediumGap:
				return ClipboardData.b("", 12);
			case BorderStyle.ThickThickThinMediumGap:
				return ClipboardData.b("", 12);
			case BorderStyle.ThinThickLargeGap:
				return ClipboardData.b("", 12);
			case BorderStyle.ThickThinLargeGap:
				return ClipboardData.b("", 12);
			case BorderStyle.ThinThickThinLargeGap:
				return ClipboardData.b("", 12);
			case BorderStyle.Wave:
				return ClipboardData.b("", 12);
			case BorderStyle.DoubleWave:
				return ClipboardData.b("", 12);
			case BorderStyle.DashSmallGap:
				return ClipboardData.b("", 12);
			case BorderStyle.DashDotStroker:
				return ClipboardData.b("", 12);
			case BorderStyle.Emboss3D:
				return ClipboardData.b("", 12);
			case BorderStyle.Engrave3D:
				return ClipboardData.b("", 12);
			case BorderStyle.Outset:
				return ClipboardData.b("", 12);
			case BorderStyle.Inset:
				return ClipboardData.b("", 12);
			case BorderStyle.TwistedLines1:
				return ClipboardData.b("", 12);
			case BorderStyle.Cleared:
				return ClipboardData.b("", 12);
			default:
				return ClipboardData.b("", 12);
			}
		}

		/// <summary>
		/// Works like BorderStyleToString with a different key argument; members not listed here,
		/// including any "none" value, take the default branch.
		/// </summary>
		private string UnderlineStyleToString(UnderlineStyle underlineStyle)
		{
			switch (underlineStyle)
			{
			case UnderlineStyle.Single:
				return ClipboardData.b("", 6);
			case UnderlineStyle.Words:
				return ClipboardData.b("", 6);
			case UnderlineStyle.Double:
				return ClipboardData.b("", 6);
			case UnderlineStyle.Dotted:
				return ClipboardData.b("", 6);
			case UnderlineStyle.Thick:
				return ClipboardData.b("", 6);
			case UnderlineStyle.Dash:
				return ClipboardData.b("", 6);
			case UnderlineStyle.DotDash:
				return ClipboardData.b("", 6);
			case UnderlineStyle.DotDotDash:
				return ClipboardData.b("", 6);
			case UnderlineStyle.Wavy:
				return ClipboardData.b("", 6);
			case UnderlineStyle.DottedHeavy:
				return ClipboardData.b("", 6);
			case UnderlineStyle.DashHeavy:
				return ClipboardData.b("", 6);
			case UnderlineStyle.DotDashHeavy:
				return ClipboardData.b("", 6);
			case UnderlineStyle.DotDotDashHeavy:
				return ClipboardData.b("", 6);
			case UnderlineStyle.WavyHeavy:
				return ClipboardData.b("", 6);
			case UnderlineStyle.DashLong:
				return ClipboardData.b("", 6);
			case UnderlineStyle.DashLongHeavy:
				return ClipboardData.b("", 6);
			case UnderlineStyle.WavyDouble:
				return ClipboardData.b("", 6);
			default:
				return ClipboardData.b("", 6);
			}
		}

		/// <summary>
		/// System.Drawing's Color equality compares the ARGB value together with the known-color
		/// name and state. A Color built with FromArgb therefore matches none of the named colors
		/// below, even when its channels are identical.
		/// </summary>
		private string ColorToName(Color color)
		{
			if (color == Color.Black)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.Blue)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.Cyan)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.DarkBlue)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.DarkCyan)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.DarkGray)
			{
				return ClipboardData.b("", 14);
			}
			// This comparison uses an unnamed value with alpha 0 and channels 128, 128, 128, so it
			// matches only a Color built the same way, not Color.Gray.
			if (color == Color.FromArgb(0, 128, 128, 128))
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.DarkGreen)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.DarkMagenta)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.DarkRed)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.Green)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.Gold)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.LightGray)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.Magenta)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.Red)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.White)
			{
				return ClipboardData.b("", 14);
			}
			if (color == Color.Yellow)
			{
				return ClipboardData.b("", 14);
			}
			// Any color not matched above, including an empty Color, takes this fallback.
			return ClipboardData.b("", 14);
		}

		/// <summary>
		/// Math.Round without a MidpointRounding argument rounds halves to even, so 2.5f gives "2",
		/// 3.5f gives "4" and -1.5f gives "-2". The invariant culture keeps the minus sign
		/// independent of locale.
		/// </summary>
		public string FloatToRoundedString(float value)
		{
			return ((int)Math.Round((double)value)).ToString(CultureInfo.InvariantCulture);
		}

		private string ColorToHex(Color color)
		{
			// An empty Color yields an empty string instead of channel text.
			if (color.IsEmpty)
			{
				return string.Empty;
			}
			byte red = color.R;
			string redText = red.ToString(ClipboardData.b("䨭墯", 18));
			byte green = color.G;
			string greenText = green.ToString(ClipboardData.b("䨭墯", 18));
			byte blue = color.B;
			// The channels are concatenated in red, green, blue order with one shared format
			// string, and the alpha channel is dropped.
			return redText + greenText + blue.ToString(ClipboardData.b("䨭墯", 18));
		}

		/// <summary>
		/// Precedence is the paragraph's own format, then the style's format, then each BaseFormat
		/// ancestor; the first one holding property 31 decides. If none holds it, the result is
		/// false.
		/// </summary>
		private bool IsParagraphBidi(IParagraphStyle style, ParagraphFormat format)
		{
			// A directly set value wins even when style is null. The format argument itself is
			// dereferenced unchecked here.
			if (format.HasValue(31))
			{
				return format.IsBidi;
			}
			if (style == null)
			{
				return false;
			}
			if (style.ParagraphFormat.HasValue(31))
			{
				return style.ParagraphFormat.IsBidi;
			}
			// The walk stops at the first base that is not a ParagraphFormat, so any ancestors
			// beyond it are not examined.
			ParagraphFormat baseFormat = style.ParagraphFormat.BaseFormat as ParagraphFormat;
			while (baseFormat != null)
			{
				if (baseFormat.HasValue(31))
				{
					return baseFormat.IsBidi;
				}
				baseFormat = baseFormat.BaseFormat as ParagraphFormat;
			}
			return false;
		}

		/// <summary>
		/// Returns 0 when the named style is missing or does not hold propertyKey.
		/// </summary>
		private float GetStyleFontSize(Document document, short propertyKey)
		{
			Style style = document.Styles.FindByName(ClipboardData.b("唰", 5));
			float result = 0f;
			if (style == null)
			{
				return result;
			}
			if (!style.CharacterFormat.HasValue(propertyKey))
			{
				return result;
			}
			// propertyKey only controls whether a value is read; whichever key is passed, the
			// returned value is always the style's FontSize.
			result = style.CharacterFormat.FontSize;
			return result;
		}
	}
}
