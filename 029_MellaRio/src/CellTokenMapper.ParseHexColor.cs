/*
 * Converts cell formatting values to and from text: hex strings to and from Color, and the
 * enumerations AlignmentKind, RowLayout2, SaveMode, ValueKind5, BorderStyle6, SortOrder3 and
 * UnderlineStyle. Each enum-to-text method switches on the value and returns text built by
 * RecordTableEnumerator.b. Each matching parser compares its input with such text in a fixed order
 * and returns the first match. All methods are static and share no state, so call order does not
 * matter. Unmatched input usually raises RecordException with ErrorCode.InvalidValue, but
 * FillTypeToCode and ParseFillTypeAlternate fall back to a value instead, and ParseDirection picks
 * a member from a number.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper
{
	/// <summary>
	/// Parses hex text into a Color. The top byte of the parsed integer becomes alpha, so
	/// "FF336699" gives alpha 255, red 0x33, green 0x66 and blue 0x99.
	/// </summary>
	internal static Color ParseHexColor(string value)
	{
		// HexNumber takes no "0x" prefix and reads eight digits as a raw bit pattern, so text
		// starting "FF" parses to a negative int instead of overflowing. More than eight
		// significant digits throws OverflowException, a non-hex character throws FormatException,
		// and null throws ArgumentNullException. Six-digit input such as "336699" leaves the top
		// byte zero, which makes the colour fully transparent.
		int val = int.Parse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
		return Color.FromArgb(val);
	}

	/// <summary>
	/// ToArgb packs alpha, red, green and blue into one int with alpha in the top byte.
	/// NumberFormatter3.ardm then produces the text form.
	/// </summary>
	internal static string ToHexString(Color color)
	{
		int argb = color.ToArgb();
		return NumberFormatter3.ardm(argb);
	}

	/// <summary>
	/// Same packing as ToHexString, but the result drops its first two characters.
	/// </summary>
	internal static string ToHexStringWithoutAlpha(Color color)
	{
		int argb = color.ToArgb();
		// Substring(2) throws ArgumentOutOfRangeException if the ardm result is shorter than two
		// characters.
		return NumberFormatter3.ardm(argb).Substring(2);
	}

	/// <summary>
	/// Returns text for the six listed AlignmentKind members. Any other value, such as one cast
	/// from an arbitrary int, reaches the default branch and throws.
	/// </summary>
	internal static string ToDisplayName(AlignmentKind value)
	{
		switch (value)
		{
		case AlignmentKind.General:
			return RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 19);
		case AlignmentKind.Left:
			return RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 19);
		case AlignmentKind.Center:
			return RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 19);
		case AlignmentKind.Right:
			return RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 19);
		case AlignmentKind.Justify:
			return RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 19);
		case AlignmentKind.CenterAcrossSelection:
			return RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 19);
		default:
			throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 19));
		}
	}

	/// <summary>
	/// Text-to-AlignmentKind parser with five candidate results.
	/// </summary>
	internal static AlignmentKind ParseBorderStyle3(string text)
	{
		// Null input skips every comparison and falls through to the throw at the end.
		if (text != null)
		{
			// String == is ordinal and case-sensitive. The checks run top to bottom, so the first
			// equal string decides the result.
			if (text == RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 4))
			{
				return AlignmentKind.Right;
			}
			if (text == RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 4))
			{
				return AlignmentKind.General;
			}
			if (text == RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 4))
			{
				return AlignmentKind.Justify;
			}
			if (text == RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 4))
			{
				return AlignmentKind.Center;
			}
			if (text == RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 4))
			{
				return AlignmentKind.Left;
			}
		}
		// Reached on null or on text equal to none of the five comparisons.
		throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("button|latte|macchiato|cappuccino|mochaccino|frappuccino|espresso|americano|ristretto|lungo|corretto|mocha", 4));
	}

	/// <summary>
	/// Returns text for the four RowLayout2 members. Undefined values throw RecordException.
	/// </summary>
	internal static string ToDisplayName(RowLayout2 value)
	{
		switch (value)
		{
		case RowLayout2.Compact:
			return RecordTableEnumerator.b("trendline|linear|logarithmic|power|poly|exp|movingAvg", 4);
		case RowLayout2.Outline:
			return RecordTableEnumerator.b("trendline|linear|logarithmic|power|poly|exp|movingAvg", 4);
		case RowLayout2.Tabular:
			return RecordTableEnumerator.b("trendline|linear|logarithmic|power|poly|exp|movingAvg", 4);
		case RowLayout2.Custom:
			return RecordTableEnumerator.b("trendline|linear|logarithmic|power|poly|exp|movingAvg", 4);
		default:
			throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("trendline|linear|logarithmic|power|poly|exp|movingAvg", 4));
		}
	}

	/// <summary>
	/// Same pattern as ParseBorderStyle3: a null check, then ordered ordinal comparisons, then a
	/// throw when nothing matches.
	/// </summary>
	internal static RowLayout2 ParsePatternKind3(string text)
	{
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("trendline|linear|logarithmic|power|poly|exp|movingAvg", 10))
			{
				return RowLayout2.Compact;
			}
			if (text == RecordTableEnumerator.b("trendline|linear|logarithmic|power|poly|exp|movingAvg", 10))
			{
				return RowLayout2.Outline;
			}
			if (text == RecordTableEnumerator.b("trendline|linear|logarithmic|power|poly|exp|movingAvg", 10))
			{
				return RowLayout2.Tabular;
			}
			if (text == RecordTableEnumerator.b("trendline|linear|logarithmic|power|poly|exp|movingAvg", 10))
			{
				return RowLayout2.Custom;
			}
		}
		// Null or unmatched text ends here.
		throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("trendline|linear|logarithmic|power|poly|exp|movingAvg", 10));
	}

	/// <summary>
	/// Returns text for the four SaveMode members. Anything else throws.
	/// </summary>
	internal static string ToDisplayName(SaveMode value)
	{
		switch (value)
		{
		case SaveMode.Default:
			return RecordTableEnumerator.b("auto|lbl|ctr|r", 17);
		case SaveMode.Overwrite:
			return RecordTableEnumerator.b("auto|lbl|ctr|r", 17);
		case SaveMode.Append:
			return RecordTableEnumerator.b("auto|lbl|ctr|r", 17);
		case SaveMode.Merge:
			return RecordTableEnumerator.b("auto|lbl|ctr|r", 17);
		default:
			throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("auto|lbl|ctr|r", 17));
		}
	}

	/// <summary>
	/// Tries Default, Overwrite, Append and Merge in that order. Null or unmatched text throws.
	/// </summary>
	internal static SaveMode ParseAlignmentMode(string text)
	{
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("auto|lbl|ctr|r", 11))
			{
				return SaveMode.Default;
			}
			if (text == RecordTableEnumerator.b("auto|lbl|ctr|r", 11))
			{
				return SaveMode.Overwrite;
			}
			if (text == RecordTableEnumerator.b("auto|lbl|ctr|r", 11))
			{
				return SaveMode.Append;
			}
			if (text == RecordTableEnumerator.b("auto|lbl|ctr|r", 11))
			{
				return SaveMode.Merge;
			}
		}
		throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("auto|lbl|ctr|r", 11));
	}

	/// <summary>
	/// The switch has branches only for Auto and Number. Every other ValueKind5 value goes to the
	/// default branch and throws.
	/// </summary>
	internal static string ToDisplayName(ValueKind5 value)
	{
		switch (value)
		{
		case ValueKind5.Auto:
			return RecordTableEnumerator.b("automatic|high|low", 3);
		case ValueKind5.Number:
			return RecordTableEnumerator.b("automatic|high|low", 3);
		default:
			throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("automatic|high|low", 3));
		}
	}

	/// <summary>
	/// Parser with three candidate results, Auto, Number and Text, tried in that order. It throws
	/// on null or no match.
	/// </summary>
	internal static ValueKind5 ParseOrientation2(string text)
	{
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("automatic|high|low", 11))
			{
				return ValueKind5.Auto;
			}
			if (text == RecordTableEnumerator.b("automatic|high|low", 11))
			{
				return ValueKind5.Number;
			}
			if (text == RecordTableEnumerator.b("automatic|high|low", 11))
			{
				return ValueKind5.Text;
			}
		}
		throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("automatic|high|low", 11));
	}

	/// <summary>
	/// One of two text forms for BorderStyle6. This one throws on an undefined value.
	/// </summary>
	internal static string FillTypeToDisplayName(BorderStyle6 value)
	{
		switch (value)
		{
		case BorderStyle6.None:
			return RecordTableEnumerator.b("formula|stats|percentage|rpr", 2);
		case BorderStyle6.Solid:
			return RecordTableEnumerator.b("formula|stats|percentage|rpr", 2);
		case BorderStyle6.Gradient:
			return RecordTableEnumerator.b("formula|stats|percentage|rpr", 2);
		default:
			throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("formula|stats|percentage|rpr", 2));
		}
	}

	/// <summary>
	/// Parser for the text form above, with the usual null check, ordered comparisons and throw.
	/// </summary>
	internal static BorderStyle6 ParseFillType(string text)
	{
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("formula|stats|percentage|rpr", 15))
			{
				return BorderStyle6.None;
			}
			if (text == RecordTableEnumerator.b("formula|stats|percentage|rpr", 15))
			{
				return BorderStyle6.Solid;
			}
			if (text == RecordTableEnumerator.b("formula|stats|percentage|rpr", 15))
			{
				return BorderStyle6.Gradient;
			}
		}
		throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("formula|stats|percentage|rpr", 15));
	}

	/// <summary>
	/// Second text form for BorderStyle6. Its default branch returns text instead of throwing, so
	/// every value, even an undefined one, yields a string.
	/// </summary>
	internal static string FillTypeToCode(BorderStyle6 value)
	{
		switch (value)
		{
		case BorderStyle6.None:
			return RecordTableEnumerator.b("formula|stats|percentage|rpr", 8);
		case BorderStyle6.Solid:
			return RecordTableEnumerator.b("formula|stats|percentage|rpr", 8);
		case BorderStyle6.Gradient:
			return RecordTableEnumerator.b("formula|stats|percentage|rpr", 8);
		default:
			return RecordTableEnumerator.b("formula|stats|percentage|rpr", 8);
		}
	}

	/// <summary>
	/// Lenient parser for BorderStyle6 that never throws.
	/// </summary>
	internal static BorderStyle6 ParseFillTypeAlternate(string text)
	{
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("formula|stats|percentage|rpr", 11))
			{
				return BorderStyle6.None;
			}
			if (text == RecordTableEnumerator.b("formula|stats|percentage|rpr", 11))
			{
				return BorderStyle6.Solid;
			}
			if (text == RecordTableEnumerator.b("formula|stats|percentage|rpr", 11))
			{
				return BorderStyle6.Gradient;
			}
		}
		// Null or unmatched text falls back to None. Callers therefore cannot tell a failed parse
		// from an explicit None match.
		return BorderStyle6.None;
	}

	/// <summary>
	/// Returns text for the four SortOrder3 members. Undefined values throw.
	/// </summary>
	internal static string ToDisplayName(SortOrder3 value)
	{
		switch (value)
		{
		case SortOrder3.Hairline:
			return RecordTableEnumerator.b("left|center|right", 16);
		case SortOrder3.Narrow:
			return RecordTableEnumerator.b("left|center|right", 16);
		case SortOrder3.Medium:
			return RecordTableEnumerator.b("left|center|right", 16);
		case SortOrder3.Wide:
			return RecordTableEnumerator.b("left|center|right", 16);
		default:
			throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("left|center|right", 16));
		}
	}

	/// <summary>
	/// Picks a SortOrder3 member from a number instead of matching text. The bands are half-open,
	/// so each threshold belongs to the next wider member.
	/// </summary>
	internal static SortOrder3 ParseDirection(string text)
	{
		// ParseInt32 is called with no extra check here, so text it cannot handle is dealt with
		// inside ParseInt32.
		int width = ParseInt32(text);
		// Below 3176 gives Hairline, and this includes zero and negative numbers. For example,
		// 3175 gives Hairline and 3176 gives Narrow.
		if (width < 3176)
		{
			return SortOrder3.Hairline;
		}
		// 3176 through 12700 gives Narrow. For example, 5000 fails the first test and passes this
		// one.
		if (width < 12701)
		{
			return SortOrder3.Narrow;
		}
		// 12701 through 25400 gives Medium.
		if (width < 25401)
		{
			return SortOrder3.Medium;
		}
		// 25401 and above gives Wide, with no upper limit.
		return SortOrder3.Wide;
	}

	/// <summary>
	/// Returns text for each UnderlineStyle member. Single and SingleAccounting share one branch,
	/// and so do Double and DoubleAccounting. A value not listed throws RecordException.
	/// </summary>
	internal static string ToDisplayName(UnderlineStyle value)
	{
		switch (value)
		{
		case UnderlineStyle.None:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.Single:
		case UnderlineStyle.SingleAccounting:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.Double:
		case UnderlineStyle.DoubleAccounting:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.Dash:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.DashHeavy:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.DashLong:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.DashLongHeavy:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.DotDash:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.DotDashHeavy:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.DotDotDash:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.DotDotDashHeavy:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.Dotted:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.DottedHeavy:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.Heavy:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.Wavy:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.WavyDouble:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		case UnderlineStyle.WavyHeavy:
			return RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10);
		default:
			throw new RecordException(ErrorCode.InvalidValue, RecordTableEnumerator.b("spPr|marker|dPt|dLbls|trendline|errBars|cat|val|shape|extLst", 10));
		}
	}
}
