/*
 * Parses CSS property text into typed values and writes them back out as text. A CssValue holds a
 * kind, a payload and a unit. The private string constructor tries, in order, a quoted string, a
 * colour, a length, a percentage and a plain number, and keeps the original text as Raw if none
 * fits. ParseProperty first checks a table of list property names and, for those, splits the text
 * with a regex into separately parsed items. Lengths convert through inches to other units,
 * FromBoxList shortens four-sided lists, and WriteTo serialises each kind, recursing into lists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;

internal class CssValue
{
	/// <summary>
	/// Compiled once and shared by every ParseColor call; ParseColor reads group 1 for a hex digit
	/// run and groups 2 to 7 for three channel values with optional flags.
	/// </summary>
	private static readonly Regex ColorRegex = new Regex(BookmarkStart.b("$z\u001d|\u007f", 17), RegexOptions.Compiled);

	/// <summary>
	/// Each entry is the count of that unit in one inch, indexed by the CssUnit integer value;
	/// ToInches divides by it and FromInches multiplies by it.
	/// </summary>
	private static readonly double[] UnitsPerInch = new double[7]
	{
		1.0,
		1.0,
		2.54,
		25.4,
		72.0,
		6.0,
		96.0
	};

	/// <summary>
	/// Holds a string, a double, a Color or a CssValueList, as m_kind says; the As methods cast
	/// according to m_kind.
	/// </summary>
	private object m_value;

	private CssValueKind m_kind;

	/// <summary>
	/// Only Length values set a unit; the other kinds keep CssUnit.None or the default.
	/// </summary>
	private CssUnit m_unit;

	/// <summary>
	/// Used only as a set of property names for IsListProperty; every stored value is null.
	/// </summary>
	private static readonly IDictionary ListProperties = CaseInsensitiveTableFactory.CreateCaseInsensitiveTable();

	/// <summary>
	/// Same pattern as CaseSensitiveListItemRegex, but it ignores case; ParseProperty picks between
	/// the two by property name.
	/// </summary>
	private static readonly Regex ListItemRegex = new Regex(BookmarkStart.b("r9&,qoCFiSjEP?=0}M|lm_b\\mWve", 17), RegexOptions.IgnoreCase);

	private static readonly Regex CaseSensitiveListItemRegex = new Regex(BookmarkStart.b("r9&,qoCFiSjEP?=0}M|lm_b\\mWve", 17));

	static CssValue()
	{
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
		ListProperties.Add(BookmarkStart.b("", 17), null);
	}

	public override bool Equals(object A_0)
	{
		// Requires the exact CssValue type, so an instance of a derived type never compares equal
		// to a plain CssValue.
		return !ReferenceEquals(null, A_0) && (ReferenceEquals(this, A_0) || A_0.GetType() == typeof(CssValue) && Equals((CssValue)A_0));
	}

	private bool Equals(CssValue A_0)
	{
		// Uses object.Equals on the payloads, so two boxed doubles with the same value compare
		// equal.
		return Equals(m_value, A_0.m_value) && m_kind == A_0.m_kind && m_unit == A_0.m_unit;
	}

	public override int GetHashCode()
	{
		// Mixes the payload, kind and unit with the multiplier 397 so that values Equals treats as
		// equal get the same hash.
		int result = ((m_value != null) ? m_value.GetHashCode() : 0);
		result = result * 397 ^ (int)m_kind;
		return result * 397 ^ (int)m_unit;
	}

	internal static CssValue FromRawString(string A_0)
	{
		return new CssValue(A_0, CssValueKind.Raw, CssUnit.None);
	}

	internal static CssValue FromText(string A_0)
	{
		return new CssValue(A_0, CssValueKind.String, CssUnit.None);
	}

	internal static CssValue FromNumber(double A_0)
	{
		return new CssValue(A_0, CssValueKind.Number, CssUnit.None);
	}

	internal static CssValue FromPercentage(double A_0)
	{
		return new CssValue(A_0, CssValueKind.Percentage, CssUnit.None);
	}

	internal static CssValue FromLength(double A_0, CssUnit A_1)
	{
		return new CssValue(A_0, CssValueKind.Length, A_1);
	}

	internal static CssValue FromList(CssValueList A_0)
	{
		return new CssValue(A_0, CssValueKind.List, CssUnit.None);
	}

	internal static CssValue FromBoxLengths(double A_0, double A_1, double A_2, double A_3, CssUnit A_4)
	{
		// Each side becomes a Length in the shared unit before FromBoxList shortens the list.
		CssValueList list = new CssValueList(4);
		list.Add(FromLength(A_0, A_4));
		list.Add(FromLength(A_1, A_4));
		list.Add(FromLength(A_2, A_4));
		list.Add(FromLength(A_3, A_4));
		return FromBoxList(list);
	}

	/// <summary>
	/// Works on a copy so the caller's list is not shortened. Example: (1,2,1,2) drops its fourth
	/// entry because it matches the second, then the third because it matches the first, leaving
	/// (1,2). (5,5,5,5) shrinks step by step to one entry, which is returned as a single value
	/// rather than a list.
	/// </summary>
	internal static CssValue FromBoxList(CssValueList A_0)
	{
		CssValueList list = new CssValueList((ArrayList)A_0);
		if (list.Count == 4 && list.acve(1).Equals(list.acve(3)))
		{
			list.RemoveAt(3);
		}
		if (list.Count == 3 && list.acve(0).Equals(list.acve(2)))
		{
			list.RemoveAt(2);
		}
		if (list.Count == 2 && list.acve(0).Equals(list.acve(1)))
		{
			list.RemoveAt(1);
		}
		if (list.Count == 1)
		{
			// Rebuilds a scalar from the lone entry's value, kind and unit, so a uniform box gives
			// a plain length.
			return new CssValue(list.acve(0).GetValue(), list.acve(0).GetKind(), list.acve(0).GetUnit());
		}
		return FromList(list);
	}

	internal static CssValue ParseProperty(string A_0, string A_1)
	{
		// A property not in the table is parsed as one value.
		if (!IsListProperty(A_0))
		{
			return new CssValue(A_1);
		}
		Regex regex;
		if (Utilities.IsSameValue(A_0, BookmarkStart.b("\u0014y&&,qo", 18)))
		{
			regex = CaseSensitiveListItemRegex;
		}
		else
		{
			regex = ListItemRegex;
		}
		// Each regex match becomes one item parsed on its own; text with no matches gives an empty
		// List value, not Raw.
		MatchCollection matchCollection = regex.Matches(A_1);
		CssValueList list = new CssValueList(matchCollection.Count);
		foreach (Match item in matchCollection)
		{
			list.Add(new CssValue(item.Value));
		}
		return FromList(list);
	}

	private CssValue(object A_0, CssValueKind A_1, CssUnit A_2)
	{
		m_value = A_0;
		m_kind = A_1;
		m_unit = A_2;
	}

	private CssValue(string A_0)
	{
		// The lowercased copy goes to the colour and number tests, but quoted text is tested on
		// the original so its content keeps its case. The first test that succeeds sets the
		// fields, and the later tests are skipped.
		string text = A_0.ToLower();
		if (!TryParseQuotedString(A_0) && !TryParseColor(text) && !TryParseLength(text) && !TryParsePercentage(text) && !TryParseNumber(text))
		{
			// The fallback keeps the original text, not the lowercased copy.
			m_value = A_0;
			m_kind = CssValueKind.Raw;
		}
	}

	private bool TryParseQuotedString(string A_0)
	{
		// The Length > 1 check keeps Substring from getting a negative length on a one-character
		// input; only the first and last characters are removed.
		if ((A_0.StartsWith(BookmarkStart.b("\"94oCFiSjEP?=0}M|lm_", 11)) || A_0.StartsWith(BookmarkStart.b("\"4oCFiSjEP?=0}M|lm_", 11))) && A_0.Length > 1)
		{
			m_value = A_0.Substring(1, A_0.Length - 2);
			m_kind = CssValueKind.String;
			return true;
		}
		return false;
	}

	private bool TryParseColor(string A_0)
	{
		Color color = ParseColor(A_0);
		// Only a non-empty Color counts as a colour; otherwise the later length and number tests
		// get their turn.
		if (!color.IsEmpty)
		{
			m_value = color;
			m_kind = CssValueKind.Color;
			return true;
		}
		return false;
	}

	internal static Color ParseColor(string A_0)
	{
		A_0 = A_0.ToLower();
		Match match = ColorRegex.Match(A_0);
		if (match.Success)
		{
			Group group = match.Groups[1];
			if (group.Success)
			{
				string text = group.Value;
				if (text.Length == 6)
				{
					// The six hex digits give the RGB bits, and adding -16777216 (0xFF000000)
					// makes alpha fully opaque.
					return Color.FromArgb(-16777216 + NumberParser.adfe(text));
				}
				int num = Utilities.HexCharToValue(text[0]);
				int num2 = Utilities.HexCharToValue(text[1]);
				int num3 = Utilities.HexCharToValue(text[2]);
				// Each short digit is multiplied by 17, so a hex digit of 10 becomes 170 (0xAA),
				// repeating the digit.
				return Color.FromArgb(num * 17, num2 * 17, num3 * 17);
			}
		}
		else
		{
			if (A_0.EndsWith(BookmarkStart.b("&z", 0)))
			{
				A_0 = A_0.Substring(0, A_0.Length - BookmarkStart.b("&z", 0).Length) + BookmarkStart.b("&z", 0);
			}
			// Text that fails the regex is looked up as a colour name.
			return Color.FromName(A_0);
		}
		// Groups 2, 4 and 6 hold the channel numbers; groups 3, 5 and 7 only mark whether each
		// number gets scaled.
		int num4 = ParseColorChannel(match.Groups[2].Value, match.Groups[3].Success);
		int num5 = ParseColorChannel(match.Groups[4].Value, match.Groups[5].Success);
		int num6 = ParseColorChannel(match.Groups[6].Value, match.Groups[7].Success);
		return Color.FromArgb(num4, num5, num6);
	}

	private static int ParseColorChannel(string A_0, bool A_1)
	{
		double num = NumberParser.adfo(A_0);
		// A flagged channel is scaled by 2.55, so 50 becomes 127.5 and 100 becomes 255, before the
		// range arguments 0 and 255 are applied.
		double factor = A_1 ? 2.55 : 1.0;
		return AngleMath.ahdb(AngleMath.ahcz(num * factor, 0.0, 255.0));
	}

	private bool TryParseLength(string A_0)
	{
		// Suffixes are tried in a fixed order, and the first one found whose remaining text parses
		// as a number wins.
		if (TryParseLengthWithSuffix(A_0, BookmarkStart.b("u}B", 1), CssUnit.Inch) || TryParseLengthWithSuffix(A_0, BookmarkStart.b("rquakz", 1), CssUnit.Centimeter) || TryParseLengthWithSuffix(A_0, BookmarkStart.b("|j{y", 1), CssUnit.Millimeter) || TryParseLengthWithSuffix(A_0, BookmarkStart.b("zan", 1), CssUnit.Point) || TryParseLengthWithSuffix(A_0, BookmarkStart.b("vkfv", 1), CssUnit.Pica) || TryParseLengthWithSuffix(A_0, BookmarkStart.b("qz~l", 1), CssUnit.Pixel))
		{
			return true;
		}
		return false;
	}

	private bool TryParseLengthWithSuffix(string A_0, string A_1, CssUnit A_2)
	{
		if (A_0.EndsWith(A_1))
		{
			double num = NumberParser.adfm(A_0.Substring(0, A_0.Length - A_1.Length));
			// A NaN result from the prefix counts as no match, so the next suffix is tried.
			if (!double.IsNaN(num))
			{
				m_value = num;
				m_kind = CssValueKind.Length;
				m_unit = A_2;
				return true;
			}
		}
		return false;
	}

	private bool TryParsePercentage(string A_0)
	{
		if (A_0.EndsWith(BookmarkStart.b("Y", 6)))
		{
			// Drops one trailing character; a NaN result leaves the text to TryParseNumber.
			double num = NumberParser.adfm(A_0.Substring(0, A_0.Length - 1));
			if (!double.IsNaN(num))
			{
				m_value = num;
				m_kind = CssValueKind.Percentage;
				return true;
			}
		}
		return false;
	}

	private bool TryParseNumber(string A_0)
	{
		double num = NumberParser.adfm(A_0);
		if (!double.IsNaN(num))
		{
			m_value = num;
			m_kind = CssValueKind.Number;
			return true;
		}
		return false;
	}

	internal void WriteTo(StringBuilder A_0)
	{
		switch (m_kind)
		{
		case CssValueKind.Raw:
			A_0.Append(m_value);
			break;
		case CssValueKind.List:
			// Lists and alternate lists differ only in the separator written between items.
			WriteList(A_0, BookmarkStart.b(" 4mgh", 1));
			break;
		case CssValueKind.AlternateList:
			WriteList(A_0, BookmarkStart.b("", 1));
			break;
		case CssValueKind.String:
		{
			string text = AsString();
			// Text with a space is written through a format string; other text is appended as it
			// is.
			if (text.IndexOf(' ') >= 0)
			{
				A_0.AppendFormat(BookmarkStart.b("Ug %S%", 1), text);
			}
			else
			{
				A_0.Append(text);
			}
			break;
		}
		case CssValueKind.Color:
		{
			Color color = AsColor();
			// Writes the red, green and blue channels only; alpha is not written.
			A_0.AppendFormat(BookmarkStart.b("euquagkd hc 'S'0hc 'S'1hc 'S'4", 1), color.R, color.G, color.B);
			break;
		}
		case CssValueKind.Number:
			A_0.Append(NumberParser.adfi(AsNumber()));
			break;
		case CssValueKind.Length:
			// A unit that GetUnitSuffix has no case for gets an empty suffix, so only the number
			// is written.
			A_0.AppendFormat(BookmarkStart.b("0*hc 'S", 1), NumberParser.adfi(AsNumber()), GetUnitSuffix(m_unit));
			break;
		case CssValueKind.Percentage:
			A_0.AppendFormat(BookmarkStart.b("Y", 1), NumberParser.adfi(AsNumber()));
			break;
		}
	}

	private void WriteList(StringBuilder A_0, string A_1)
	{
		CssValueList list = AsList();
		// The separator goes only between items, so an empty list writes nothing and one item gets
		// no separator.
		if (list.Count > 0)
		{
			list.acve(0).WriteTo(A_0);
			for (int i = 1; i < list.Count; i++)
			{
				A_0.Append(A_1);
				list.acve(i).WriteTo(A_0);
			}
		}
	}

	private static string GetUnitSuffix(CssUnit A_0)
	{
		switch (A_0)
		{
		default:
			return "";
		case CssUnit.Inch:
			return BookmarkStart.b("K", 10);
		case CssUnit.Centimeter:
			return BookmarkStart.b("W", 10);
		case CssUnit.Millimeter:
			return BookmarkStart.b("y", 10);
		case CssUnit.Point:
			return BookmarkStart.b("x", 10);
		case CssUnit.Pica:
			return BookmarkStart.b("quq", 10);
		case CssUnit.Pixel:
			return BookmarkStart.b("b", 10);
		case CssUnit.Em:
			return BookmarkStart.b("z", 10);
		case CssUnit.Ex:
			return BookmarkStart.b("tM", 10);
		}
	}

	internal string AsString()
	{
		if (m_kind == CssValueKind.Raw || m_kind == CssValueKind.String)
		{
			return (string)m_value;
		}
		// Each As method returns a default (empty string, null, 0.0 or Black) instead of throwing
		// when the kind does not match.
		return string.Empty;
	}

	internal CssValueList AsList()
	{
		if (m_kind == CssValueKind.List || m_kind == CssValueKind.AlternateList)
		{
			return (CssValueList)m_value;
		}
		return null;
	}

	internal double AsNumber()
	{
		if (m_kind == CssValueKind.Number || m_kind == CssValueKind.Length || m_kind == CssValueKind.Percentage)
		{
			return (double)m_value;
		}
		return 0.0;
	}

	/// <summary>
	/// Converts through inches. Example: 144 in a unit whose table entry is 72 becomes 2 inches,
	/// and then 192 in a unit whose entry is 96. A bare Number is treated as a CssUnit.Pixel
	/// length, and any other kind gives 0.
	/// </summary>
	internal double ToPixels(CssUnit A_0)
	{
		if (m_kind == CssValueKind.Length)
		{
			double a = ToInches((double)m_value, m_unit);
			return FromInches(a, A_0);
		}
		if (m_kind == CssValueKind.Number)
		{
			double A_2 = ToInches((double)m_value, CssUnit.Pixel);
			return FromInches(A_2, A_0);
		}
		return 0.0;
	}

	internal double ToUnits(CssUnit A_0, double A_1)
	{
		if (m_kind == CssValueKind.Percentage)
		{
			// A percentage is taken of the reference A_1, so 50 of 300 gives 150; every other kind
			// ignores A_1 and converts to A_0.
			return (double)m_value * A_1 / 100.0;
		}
		return ToPixels(A_0);
	}

	internal Color AsColor()
	{
		if (m_kind == CssValueKind.Color)
		{
			return (Color)m_value;
		}
		return Color.Black;
	}

	[SpecialName]
	internal object GetValue()
	{
		return m_value;
	}

	[SpecialName]
	internal CssValueKind GetKind()
	{
		return m_kind;
	}

	[SpecialName]
	internal CssUnit GetUnit()
	{
		return m_unit;
	}

	[SpecialName]
	internal bool IsNumber()
	{
		// True for Length and Number; HasNumericValue also accepts Percentage.
		if (m_kind != CssValueKind.Length)
		{
			return m_kind == CssValueKind.Number;
		}
		return true;
	}

	[SpecialName]
	internal bool HasNumericValue()
	{
		if (m_kind != CssValueKind.Length && m_kind != CssValueKind.Number)
		{
			return m_kind == CssValueKind.Percentage;
		}
		return true;
	}

	private static double ToInches(double A_0, CssUnit A_1)
	{
		return A_0 / UnitsPerInch[(int)A_1];
	}

	private static double FromInches(double A_0, CssUnit A_1)
	{
		return A_0 * UnitsPerInch[(int)A_1];
	}

	private static bool IsListProperty(string A_0)
	{
		// The lookup uses the table's own key comparison.
		return ListProperties.Contains(A_0);
	}
}
