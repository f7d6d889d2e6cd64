/*
 * Converts and formats document measurements. Lengths move between twips, points, inches,
 * centimetres, eighths of a point and LengthUnits fixed values, and ratios are rendered as rounded
 * percentages. Parsers split a value into a number and a two-character unit suffix and branch on
 * the suffix. Formatters round, usually to three decimals, and insert the result into template
 * strings. Other helpers slice field-instruction text around delimiters, turn colours and shading
 * to and from text, and escape names and resolve paths. Shared static state is the scale factor,
 * which UpdateScale writes and ApplyScale reads, and two lookup dictionaries that LookupTables
 * builds lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class MeasurementHelper
{
	// Fields
	private const int RoundingDigits = 3;
	/// <summary>
	/// Twentieth-of-a-point unit. The literal 20.0 in ConvertPointsToTwips and FormatSingleAsPoints
	/// matches this value, and PointsPerTwip below is its reciprocal (1 / 20 = 0.05).
	/// </summary>
	private const double TwipsPerPoint = 20.0;
	public const double PointsPerTwip = 0.05;

	private const double PointsPerInch = 72.0;
	private const double CentimetersPerInch = 2.54;
	/// <summary>
	/// Equals CentimetersPerInch / PointsPerInch, that is 2.54 / 72. ParseLengthToCentimeters uses
	/// the same literal, so 72 pt × 0.0352777… = 2.54 cm.
	/// </summary>
	private const double CentimetersPerPoint = 0.035277777777777776;
	private const double TwipsPerInch = 1440.0;

	internal const double ZeroLength = 0.0;

	internal const int MaxFieldLength = 31;

	internal const char InvisibleSeparator = '\u2061';

	/// <summary>
	/// Matches the 500000 literal in IsWithinLimits.
	/// </summary>
	internal const int LargeValueLimit = 500000;

	/// <summary>
	/// Characters that make IsRelativeName reject a path. ResolvePathSetting then returns an empty
	/// string for such a path.
	/// </summary>
	private static readonly char[] excludedChars = new char[] { };
	/// <summary>
	/// Tested only against the first character in EscapeSpecialCharacters, and it accepts ASCII
	/// letters of either case.
	/// </summary>
	private static readonly Regex letterPattern = new Regex(@"[A-Za-z]");
	/// <summary>
	/// Applied to every character after the first in EscapeSpecialCharacters. It matches digits and
	/// uppercase ASCII letters only.
	/// </summary>
	private static readonly Regex escapeCharPattern = new Regex(@"[0-9A-Z]");
	/// <summary>
	/// Matches an underscore, 'x', exactly four uppercase hex digits and a closing underscore.
	/// Lowercase hex digits do not match, so such sequences stay unchanged in SanitizeIdentifier.
	/// </summary>
	private static readonly Regex encodedCharPattern = new Regex(@"_(x)([0-9A-F]){4}(_)");
	/// <summary>
	/// Stripped from the start of a relative path before it is combined with the base directory.
	/// </summary>
	private static readonly char[] pathSeparators = new char[2] { '\\', '/' };
	/// <summary>
	/// Shared by every caller. It starts at 1.0, UpdateScale and the ScaleFactor setter overwrite
	/// it, and ApplyScale reads it.
	/// </summary>
	private static double scaleFactor = 1.0;

	// Methods

	internal static bool IsIndexOrTocField(Field field)
	{
		// True only for the two field types FieldIndex and FieldTOC.
		return (field.Type == WelriTec.FieldType.FieldIndex ? true : field.Type == WelriTec.FieldType.FieldTOC);
	}

	internal static bool IsEndOfRowMarker(AttributeReader reader)
	{
		// Calls reader.GetName() once per comparison and returns true as soon as any of the seven
		// looked-up names matches.
		return (reader.GetName() == ColumnCollection.b("", 15)) || (reader.GetName() == ColumnCollection.b("", 15)) || (reader.GetName() == ColumnCollection.b("", 15)) || (reader.GetName() == ColumnCollection.b("", 15)) || (reader.GetName() == ColumnCollection.b("", 15)) || (reader.GetName() == ColumnCollection.b("", 15)) || (reader.GetName() == ColumnCollection.b("", 15));
	}

	/// <summary>
	/// Truncates toward zero after multiplying, so the result depends on the last UpdateScale call.
	/// For example, 7 × 2.5 gives 17.
	/// </summary>
	internal static int ApplyScale(int value)
	{
		return (int)(value * ScaleFactor);
	}

	/// <summary>
	/// Call this before ApplyScale. It takes the smaller side and divides 1,000,000 by it with
	/// integer division before converting to double. For example, 3000 × 4000 gives 1000000 / 3000
	/// = 333, not 333.33. A zero smaller side resets the factor to 1.0.
	/// </summary>
	internal static void UpdateScale(int width, int height)
	{
		int num = (width < height) ? width : height;
		scaleFactor = ((num == 0) ? 1.0 : (1000000 / num));
	}

	internal static bool IsWithinLimits(int width, int height)
	{
		// Both sides must be positive, but only one of them needs to be below 500000. For example,
		// 600000 × 100 passes and 600000 × 600000 fails.
		return (width > 0) && (height > 0) && ((width < 500000) || (height < 500000));
	}

	internal static string FormatRotationAngle(int angle)
	{
		// A negative angle is shifted by 180 before the modulo. The sum is taken modulo 360 and
		// then scaled by ten before formatting.
		double num = LengthUnits.FixedToDouble(angle) + ((angle < 0) ? 180 : 0);
		return DateFormatter.FormatDecimal((double)((num % 360.0) * 10.0));
	}

	internal static string FormatTwipsAsPoints(int value)
	{
		return DateFormatter.FormatDecimal(LengthUnits.FixedToDouble(value));
	}

	internal static int ParseTwipsFromString(string value)
	{
		// Inverse of FormatTwipsAsPoints. It parses an invariant number and converts it with
		// LengthUnits.DoubleToFixed.
		return LengthUnits.DoubleToFixed(DateFormatter.ParseDouble(value));
	}

	internal static int ParseLengthWithUnit(string value)
	{
		int result;
		// Three suffixes are tried in order. The first scales the number by 0.9. The second
		// multiplies it by 180/π, so 1 becomes about 57.2958. The third is stripped and parsed
		// plainly. Anything else is parsed as a plain number. Replace removes every occurrence of
		// the suffix, not only the trailing one.
		if (value.EndsWith(ColumnCollection.b("", 17)))
		{
			result = LengthUnits.DoubleToFixed(DateFormatter.ParseDouble(value.Replace(ColumnCollection.b("", 17), "")) * 0.9);
		}
		else if (value.EndsWith(ColumnCollection.b("", 17)))
		{
			result = LengthUnits.DoubleToFixed(DateFormatter.ParseDouble(value.Replace(ColumnCollection.b("", 17), "")) * 180.0 / Math.PI);
		}
		else if (value.EndsWith(ColumnCollection.b("", 17)))
		{
			result = ParseTwipsFromString(value.Replace(ColumnCollection.b("", 17), ""));
		}
		else
		{
			result = ParseTwipsFromString(value);
		}
		return result;
	}

	internal static string FormatLineSpacing(float spacing, WelriTec.LineSpacingRule rule)
	{
		// The Multiple rule converts spacing to lines through LengthUnits.SpacingToLines,
		// multiplies by 100, rounds and inserts the result into a template. Every other rule goes
		// through FormatSingleAsPoints.
		return (rule == WelriTec.LineSpacingRule.Multiple) ? string.Format(ColumnCollection.b("", 19), DateFormatter.ToInvariantString((double)Math.Round(LengthUnits.SpacingToLines((int)spacing) * 100.0))) : FormatSingleAsPoints(spacing);
	}

	internal static string ExtractFieldArgument(string text, string name)
	{
		// Returns "" for empty text or when name is absent, so callers never receive null.
		if (!StringHelper.IsNotEmpty(text))
		{
			return "";
		}
		int num = text.IndexOf(name);
		if (num == -1)
		{
			return "";
		}
		// The value starts right after the first occurrence of name and runs to the next delimiter
		// or to the end of the text. It is then trimmed of spaces. For example, with name "\\o"
		// and delimiter "\\", "X \\o 1-3 \\h" yields "1-3".
		num = text.IndexOf(name) + name.Length;
		int num2 = text.IndexOf(ColumnCollection.b("", 12), num);
		int length = (num2 == -1) ? text.Length : num2;
		return text.Substring(num, length - num).Trim(new char[1] { ' ' });
	}

	internal static string ExtractLeadingValue(string text)
	{
		if (!StringHelper.IsNotEmpty(text))
		{
			return "";
		}
		int num = text.IndexOf(ColumnCollection.b("", 16));
		if (num == -1)
		{
			return "";
		}
		// Skips three characters from the start of the match, not the marker's own length. The
		// search for the end then starts inside the trimmed remainder.
		text = text.Substring(num + 3).Trim(new char[1] { ' ' });
		int num2 = text.IndexOf(ColumnCollection.b("", 16));
		int length = (num2 == -1) ? text.Length : num2;
		return text.Substring(0, length).Trim(new char[1] { ' ' });
	}

	internal static string ExtractKeywordValue(string text)
	{
		if (!StringHelper.IsNotEmpty(text))
		{
			return "";
		}
		int num = text.IndexOf(ColumnCollection.b("", 14));
		if (num == -1)
		{
			return "";
		}
		// Skips eleven characters from the start of the match before looking for the next
		// occurrence of the same marker. The remainder is not trimmed before that search.
		text = text.Substring(num + 11);
		int num2 = text.IndexOf(ColumnCollection.b("", 14));
		int length = (num2 == -1) ? text.Length : num2;
		return text.Substring(0, length).Trim(new char[1] { ' ' });
	}

	internal static string ExtractQuotedValue(string text)
	{
		if (!StringHelper.IsNotEmpty(text))
		{
			return "";
		}
		int num = text.IndexOf(ColumnCollection.b("", 0));
		if (num == -1)
		{
			return "";
		}
		// Skips four characters, trims spaces, cuts at the next marker and then strips surrounding
		// double quotes. Only one kind of trim is applied at each step, so spaces inside quotes
		// survive.
		text = text.Substring(num + 4).Trim(new char[1] { ' ' });
		int num2 = text.IndexOf(ColumnCollection.b("", 0));
		int length = (num2 == -1) ? text.Length : num2;
		return text.Substring(0, length).Trim(new char[1] { ' ' }).Trim(new char[1] { '"' });
	}

	internal static string ExtractQuotedArgument(string text, string name)
	{
		if (!StringHelper.IsNotEmpty(text))
		{
			return "";
		}
		int num = text.IndexOf(name);
		if (num == -1)
		{
			return "";
		}
		// The search for the opening delimiter starts after name. The value is everything up to
		// the closing delimiter, or up to the end when there is none, and it is returned
		// untrimmed.
		num += name.Length;
		num = text.IndexOf(ColumnCollection.b("", 19), num);
		if (num == -1)
		{
			return "";
		}
		num++;
		int num2 = text.IndexOf(ColumnCollection.b("", 19), num);
		int length = (num2 == -1) ? text.Length : num2;
		return text.Substring(num, length - num);
	}

	internal static string SelectMatchingKeyword(string text)
	{
		// Returns null unless the first looked-up string occurs in text. Otherwise it returns the
		// first string, in the order listed, that text contains.
		if (text.IndexOf(ColumnCollection.b("", 4)) == -1)
		{
			return null;
		}
		if (text.IndexOf(ColumnCollection.b("", 4)) != -1)
		{
			return ColumnCollection.b("", 4);
		}
		if (text.IndexOf(ColumnCollection.b("", 4)) != -1)
		{
			return ColumnCollection.b("", 4);
		}
		if (text.IndexOf(ColumnCollection.b("", 4)) != -1)
		{
			return ColumnCollection.b("", 4);
		}
		if (text.IndexOf(ColumnCollection.b("", 4)) != -1)
		{
			return ColumnCollection.b("", 4);
		}
		return null;
	}

	internal static string MatchSwitchValue(string value)
	{
		string s = value;
		// Returns null for null input or for a value equal to none of the listed strings.
		// Otherwise it returns the matching looked-up string.
		if (s != null)
		{
			if (s == ColumnCollection.b("", 6))
			{
				return ColumnCollection.b("", 6);
			}
			if (s == ColumnCollection.b("", 6))
			{
				return ColumnCollection.b("", 6);
			}
			if (s == ColumnCollection.b("", 6))
			{
				return ColumnCollection.b("", 6);
			}
			if (s == ColumnCollection.b("", 6))
			{
				return ColumnCollection.b("", 6);
			}
		}
		return null;
	}

	internal static string SelectDefaultKeyword(string text)
	{
		// Returns one of two looked-up strings, chosen by whether text contains the first.
		return (text.IndexOf(ColumnCollection.b("", 13)) != -1) ? ColumnCollection.b("", 13) : ColumnCollection.b("", 13);
	}

	internal static string ExtractQuotedSegment(string value)
	{
		// Only the two listed values produce a segment that is formatted into a template. Every
		// other value, including null, returns a fixed looked-up string.
		string segment = (value == ColumnCollection.b("", 5) || value == ColumnCollection.b("", 5)) ? ColumnCollection.b("", 5) : null;
		if (segment == null)
		{
			return ColumnCollection.b("", 5);
		}
		return string.Format(ColumnCollection.b("", 5), segment);
	}

	internal static string ExtractBetweenDelimiters(string text)
	{
		int num = text.IndexOf(ColumnCollection.b("", 16));
		if (num == -1)
		{
			return null;
		}
		// Searching again from the first hit finds that same position, so the start lands one
		// character past the first match. The result lies between that point and the next match,
		// and it is null when either is missing.
		num = text.IndexOf(ColumnCollection.b("", 16), num) + 1;
		int num2 = text.IndexOf(ColumnCollection.b("", 16), num);
		if (num2 == -1)
		{
			return null;
		}
		return text.Substring(num, num2 - num);
	}

	internal static double ComputeSymmetricFraction(double value)
	{
		double result;
		// Maps the range 0…∞ onto 0…1 continuously. For example, 0.5 gives 0.25, 1 gives 0.5 and 2
		// gives (2 − 0.5) / 2 = 0.75. Negative input throws.
		if (value > 1.0)
		{
			result = (value - 0.5) / value;
		}
		else
		{
			if (value < 0.0)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.b("", 19));
			}
			result = value / 2.0;
		}
		return result;
	}

	internal static double ComputeInverseNormal(double value)
	{
		if (value < 0.0 || value > 1.0)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("", 2));
		}
		// Inverse of ComputeSymmetricFraction. For example, 0.25 gives 0.5 and 0.75 gives 0.5 /
		// 0.25 = 2. Exactly 1.0 returns double.MaxValue, and values outside 0…1 throw.
		if (value <= 0.5)
		{
			return value * 2.0;
		}
		if (value < 1.0)
		{
			return 0.5 / (1.0 - value);
		}
		return double.MaxValue;
	}

	internal static string FormatScaledFraction(int value)
	{
		double num = ComputeSymmetricFraction(LengthUnits.FixedToDouble(value));
		// Recentres the 0…1 fraction onto −1…1 before it is turned into a percent. A fixed value
		// of 2 gives 0.75, then 0.5, which is printed as 50.
		return FormatPercent((num - 0.5) * 2.0);
	}

	internal static int ParseNormalPercent(string value)
	{
		// Round trip of FormatScaledFraction. A percent of 50 becomes 0.5 / 2 + 0.5 = 0.75, which
		// ComputeInverseNormal maps back to 2 before DoubleToFixed.
		return LengthUnits.DoubleToFixed(ComputeInverseNormal(ParsePercentFraction(value) / 2.0 + 0.5));
	}

	internal static string FormatDoubledLength(int value)
	{
		// Doubles the fixed value before converting, and ParsePercentToTwips halves it again, so
		// the two form a round trip.
		return FormatPercent(LengthUnits.FixedToDouble(value * 2));
	}

	internal static int ParsePercentToTwips(string value)
	{
		return LengthUnits.DoubleToFixed(ParsePercentFraction(value) / 2.0);
	}

	internal static string FormatLengthAsPercent(int value)
	{
		return FormatPercent(LengthUnits.FixedToDouble(value));
	}

	internal static int ParsePercentValue(string value)
	{
		return LengthUnits.DoubleToFixed(ParsePercentFraction(value));
	}

	private static string FormatPercent(double value)
	{
		int result = 0;
		// Rounds value × 100 to a whole number and appends a looked-up suffix. For example, 0.125
		// gives 13 after rounding.
		return DateFormatter.ToInvariantString(Math.Round(value * 100.0)) + ColumnCollection.b("", result);
	}

	private static double ParsePercentFraction(string value)
	{
		// Removes the looked-up suffix wherever it appears and divides by 100. For example, "40"
		// plus the suffix gives 0.4.
		return (DateFormatter.ParseDouble(value.Replace(ColumnCollection.b("", 5), "")) / 100.0);
	}

	internal static string FormatLengthOffset(int twips, double points)
	{
		return FormatRoundedNumber(ComputeLengthOffset(twips, points));
	}

	private static double ComputeLengthOffset(int twips, double points)
	{
		// Each term is rounded to three decimals before subtracting, so the difference carries
		// that rounding.
		return ConvertTwipsToCentimeters(twips) - ConvertPointsToCentimeters(points);
	}

	internal static int ConvertCentimetersToTwips(double centimeters)
	{
		// For example, 2.54 cm × 1440 / 2.54 gives 1440 twips. The rounding rule is whatever
		// MathRounding.Round applies.
		return MathRounding.Round(centimeters * 1440.0 / 2.54);
	}

	private static int ConvertInchesToTwips(double inches)
	{
		return MathRounding.Round(inches * 1440.0);
	}

	internal static string FormatSingleAsPoints(object value)
	{
		// Converts the value, read as twips, to centimetres rounded to three places, then
		// multiplies by 20. For example, 1440 gives 2.54 and then 50.8. Convert.ToSingle throws on
		// values it cannot convert.
		return FormatRoundedNumber(ConvertFloatTwipsToCentimeters(System.Convert.ToSingle(value)) * 20.0);
	}

	// Measurement converting functions

	internal static int ParseLengthToTwips(string value)
	{
		int result;
		// A value without one of the four accepted two-character suffixes yields 0, not an
		// exception. A bad number before the suffix still reaches DateFormatter.ParseDouble.
		if (!HasLengthUnitSuffix(value))
		{
			result = 0;
		}
		else
		{
			double num = GetNumericPart(value);
			string text = GetUnitSuffix(value);
			if (text == ColumnCollection.b("", 7))
			{
				// In the inch branch, 1.5 becomes 2160 twips. The last branch divides by ten
				// before the centimetre conversion, so 25.4 becomes 2.54 cm and then 1440 twips.
				result = ConvertInchesToTwips(num);
			}
			else if (text == ColumnCollection.b("", 7))
			{
				result = LengthUnits.PointsToTwips(num);
			}
			else if (text == ColumnCollection.b("", 7))
			{
				result = ConvertCentimetersToTwips(num);
			}
			else
			{
				result = ConvertCentimetersToTwips(num / 10.0);
			}
		}
		return result;
	}

	internal static double ParseLengthToCentimeters(string value)
	{
		double result;
		// Uses the same suffix checks as ParseLengthToTwips but returns centimetres without
		// rounding to whole units. For example, 72 in the point branch gives 2.54.
		if (HasLengthUnitSuffix(value))
		{
			double num = GetNumericPart(value);
			string text = GetUnitSuffix(value);
			if (text == ColumnCollection.b("", 7))
			{
				result = num * 2.54;
			}
			else if (text == ColumnCollection.b("", 7))
			{
				result = num * 0.035277777777777776;
			}
			else if (text == ColumnCollection.b("", 7))
			{
				result = num;
			}
			else
			{
				result = num / 10.0;
			}
		}
		else
		{
			result = 0.0;
		}
		return result;
	}

	internal static bool HasLengthUnitSuffix(string value)
	{
		return (value.EndsWith(ColumnCollection.b("", 7)) || value.EndsWith(ColumnCollection.b("", 7)) || value.EndsWith(ColumnCollection.b("", 7)) || value.EndsWith(ColumnCollection.b("", 7)));
	}

	internal static string GetUnitSuffix(string value)
	{
		// Assumes a two-character unit. Strings shorter than two characters make Substring throw,
		// so check with HasLengthUnitSuffix first.
		return value.Substring(value.Length - 2, 2);
	}

	internal static double GetNumericPart(string value)
	{
		// Everything except the last two characters must parse as an invariant number.
		return DateFormatter.ParseDouble(value.Substring(0, value.Length - 2));
	}

	internal static double ParseLengthValue(string value)
	{
		double result;
		// Returns points. Unlike ParseLengthToTwips, the final branch treats the number as
		// centimetres with no tenth scaling, so 2.54 gives 72.
		if (!HasLengthUnitSuffix(value))
		{
			result = 0.0;
		}
		else
		{
			double num = GetNumericPart(value);
			string text = GetUnitSuffix(value);
			if (text == ColumnCollection.b("", 18))
			{
				result = LengthUnits.ConvertToPoints(num);
			}
			else if (text == ColumnCollection.b("", 18))
			{
				result = LengthUnits.InchesToPoints(num);
			}
			else if (text == ColumnCollection.b("", 18))
			{
				result = num;
			}
			else
			{
				result = ConvertCentimetersToPoints(num);
			}
		}
		return result;
	}

	// Points to centimeters, formatted
	internal static string FormatRoundedLength(double points)
	{
		return FormatRoundedNumber(ConvertPointsToCentimeters(points));
	}

	// Point to Centimeter
	internal static double ConvertPointsToCentimeters(double points)
	{
		// For example, 72 pt gives 2.54 cm and 10 pt gives 0.353 after rounding to three decimals.
		return System.Math.Round(points * 2.54 / 72.0, 3);
	}

	// Twips to Centimeter
	internal static double ConvertTwipsToCentimeters(int twips)
	{
		// Rounded to three decimals. For example, 720 twips gives 1.27 cm.
		return System.Math.Round(twips * 2.54 / 1440.0, 3);
	}

	// Twips to Centimeter
	internal static double ConvertFloatTwipsToCentimeters(float twips)
	{
		// Same as ConvertTwipsToCentimeters but takes a float, so fractional twips are kept until
		// the rounding.
		return System.Math.Round(twips * 2.54 / 1440.0, 3);
	}

	// Centimeter to Pt
	internal static double ConvertCentimetersToPoints(double centimeters)
	{
		return centimeters * 72.0 / 2.54;
	}

	// Points to Twips
	internal static int ConvertPointsToTwips(double points)
	{
		// For example, 12.34 pt × 20 = 246.8, which rounds to 247 twips.
		return MathRounding.Round(points * 20.0);
	}

	// Twips to Points
	internal static double ConvertTwipsToPoints(int twips)
	{
		return twips * 0.05;
	}

	// Centimeter to Twips
	internal static int ConvertCentimetersToTwipsValue(double centimeters)
	{
		// Same conversion as ConvertCentimetersToTwips, with the result passed through
		// LengthUnits.ClampTwips.
		return LengthUnits.ClampTwips(ConvertCentimetersToTwips(centimeters));
	}

	internal static int ParseLengthOrPercent(string value)
	{
		int num;
		// A bare integer string does not use its own value. It yields the twips for a fraction of
		// 1.0. A string with the percent-style suffix is divided by 100 first, and anything else
		// is parsed as a unit length.
		if (IsParsableNumber(value))
		{
			num = LengthUnits.PointsToTwips(LengthUnits.FractionToPoints(1.0));
		}
		else if (value.EndsWith(ColumnCollection.b("", 2)))
		{
			num = LengthUnits.PointsToTwips(LengthUnits.FractionToPoints(DateFormatter.ParseDouble(value.Replace(ColumnCollection.b("", 2), "")) / 100.0));
		}
		else
		{
			num = ParseLengthToTwips(value);
		}
		return num;
	}

	internal static string FormatRoundedNumber(double value)
	{
		int result = 0;
		// Rounds to three decimals and inserts the invariant text into the template from
		// ColumnCollection.b("", 0).
		return string.Format(ColumnCollection.b("", result), DateFormatter.ToInvariantString(Math.Round(value, 3)));
	}

	internal static int ParseLengthAsTwips(string value)
	{
		// Parses to points through ParseLengthValue, then rounds to twips, so unsupported suffixes
		// yield 0.
		return LengthUnits.RoundPointsToTwips(ParseLengthValue(value));
	}

	internal static string FormatTwipsAsLength(int twips)
	{
		return FormatRoundedLength(LengthUnits.TwipsToPoints(twips));
	}

	internal static string FormatBorderSpacing(int twips, Border border)
	{
		// Algebraically, the first two terms cancel to Space in centimetres, so a border gives
		// space minus line width. For example, 3 pt of space and 1 pt of line width give 1.058 −
		// 0.035 = 1.023. Without a border, the plain twips value is used.
		double num = ConvertTwipsToCentimeters(twips);
		double num2 = 0.0;
		double num3 = 0.0;
		if (border != null)
		{
			num2 = ComputeLengthOffset(twips, border.Space);
			num3 = ConvertPointsToCentimeters(border.LineWidth);
		}
		return FormatRoundedNumber(num - num2 - num3);
	}

	internal static string FormatBorderStyle(Border border, bool returnNullIfNone)
	{
		// A null border and the None style share one path. That path returns null when
		// returnNullIfNone is set and a fixed string otherwise.
		if (border == null || border.BorderType == WelriTec.Documents.BorderStyle.None)
		{
			if (!returnNullIfNone)
			{
				return ColumnCollection.b("", 13);
			}
			return null;
		}
		Color color = border.Color;
		// An empty colour is printed as black so the style string always carries a colour.
		if (color.IsEmpty)
		{
			color = Color.Black;
		}
		string text = FormatColor(color);
		// Four slots are filled: the colour text, a separator only when that text is non-empty,
		// the width and the style name. Border types numbered 64 or above get fixed width text
		// instead of a computed width.
		return string.Format(ColumnCollection.b("", 13), new object[4]
		{
			text,
			(text != "") ? ColumnCollection.b("", 13) : "",
			((int)border.BorderType >= 64) ? ColumnCollection.b("", 13) : FormatRoundedLength(ComputeBorderLineWidth(border.BorderType, (int)border.LineWidth)),
			DocEnumMapper.FormatBorderStyle(border.BorderType)
		});
	}

	/// <summary>
	/// Multiplies the single-line width by each compound style's factor to get the total drawn
	/// width. For example, Double with 1 pt lines gives 3 pt. Unlisted styles and the plain styles
	/// return the width unchanged. ComputeBorderSpaceValue divides by the same factors.
	/// </summary>
	internal static double ComputeBorderLineWidth(WelriTec.Documents.BorderStyle style, int lineWidth)
	{
		double num = LengthUnits.LineWidthToPoints(lineWidth);
		switch (style)
		{
			case WelriTec.Documents.BorderStyle.Double:
				return num * 3.0;
			case WelriTec.Documents.BorderStyle.Triple:
				return num * 5.0;
			case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
			case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
				return num * 2.5;
			case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
				return num * 1.5;
			case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
			case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
				return num * 2.0;
			case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
				return num * 3.0;
			case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
			case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
				return num * 3.25;
			case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
				return num * 3.0;
			case WelriTec.Documents.BorderStyle.Wave:
				return num * 3.0;
			case WelriTec.Documents.BorderStyle.DoubleWave:
				return num * 5.0;
			case WelriTec.Documents.BorderStyle.Emboss3D:
			case WelriTec.Documents.BorderStyle.Engrave3D:
				return num * 1.5;
			case WelriTec.Documents.BorderStyle.Hairline:
			case WelriTec.Documents.BorderStyle.Dot:
			case WelriTec.Documents.BorderStyle.DashLargeGap:
			case WelriTec.Documents.BorderStyle.DotDash:
			case WelriTec.Documents.BorderStyle.DotDotDash:
			case WelriTec.Documents.BorderStyle.DashSmallGap:
			case WelriTec.Documents.BorderStyle.DashDotStroker:
			default:
				return num;
		}
	}

	/// <summary>
	/// Inverse of ComputeBorderLineWidth. width is read as centimetres, divided by the style factor
	/// and converted to eighths of a point. For example, Double with 0.3175 cm gives 0.10583 cm,
	/// which is 3 pt and so 24.
	/// </summary>
	internal static int ComputeBorderSpaceValue(BorderSettings border, double width)
	{
		double value;
		switch (border.GetBorderStyle())
		{
			case WelriTec.Documents.BorderStyle.Double:
				value = width / 3.0;
				break;
			case WelriTec.Documents.BorderStyle.Triple:
				value = width / 5.0;
				break;
			case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
			case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
				value = width / 2.5;
				break;
			case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
				value = width / 1.5;
				break;
			case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
			case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
				value = width / 2.0;
				break;
			case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
				value = width / 3.0;
				break;
			case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
			case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
				value = width / 3.25;
				break;
			case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
				value = width / 3.0;
				break;
			case WelriTec.Documents.BorderStyle.Wave:
				value = width / 3.0;
				break;
			case WelriTec.Documents.BorderStyle.DoubleWave:
				value = width / 5.0;
				break;
			case WelriTec.Documents.BorderStyle.Emboss3D:
			case WelriTec.Documents.BorderStyle.Engrave3D:
				value = width / 1.5;
				break;
			case WelriTec.Documents.BorderStyle.Hairline:
			case WelriTec.Documents.BorderStyle.Dot:
			case WelriTec.Documents.BorderStyle.DashLargeGap:
			case WelriTec.Documents.BorderStyle.DotDash:
			case WelriTec.Documents.BorderStyle.DotDotDash:
			case WelriTec.Documents.BorderStyle.DashSmallGap:
			case WelriTec.Documents.BorderStyle.DashDotStroker:
			default:
				value = width;
				break;
		}
		return ToEighthsOfPoint(ConvertCentimetersToPoints(value));
	}

	private static int ToEighthsOfPoint(double points)
	{
		// A positive width that rounds to zero is raised to 1 so a thin border does not vanish.
		// For example, 0.05 pt × 8 = 0.4 rounds to 0 and is returned as 1. Zero and negative
		// inputs are not adjusted.
		int value = MathRounding.Round(points * 8.0);
		if (value == 0 && points > 0)
		{
			return 1;
		}
		return value;
	}

	internal static ShadingFormat ResolveColorValue(string value, ShadingFormat shading)
	{
		// One looked-up keyword clears the colour to Color.Empty, and any other value is parsed as
		// hex. A non-null shading argument is modified in place and returned.
		bool flag = value == ColumnCollection.b("", 8);
		if (shading == null)
		{
			shading = new ShadingFormat();
		}
		if (flag)
		{
			shading.SetColor(Color.Empty);
		}
		else
		{
			shading.SetColor(ParseColorHex(value));
		}
		return shading;
	}

	internal static KeyValueEntry BuildArrowSettings(AttributeSet attributes, WelriTec.Fields.Shape.ArrowType arrowType, bool isStartArrow)
	{
		WelriTec.StrokeArrowLength arrowLength = WelriTec.StrokeArrowLength.Medium;
		// Attribute 467 holds the start arrow length and 469 the end arrow length. Medium is used
		// when the attribute is absent.
		int key = isStartArrow ? 467 : 469;
		if (attributes.HasValue(key))
		{
			arrowLength = (WelriTec.StrokeArrowLength)attributes.GetValue(key);
		}
		// The lookup key combines the arrow-type key with the length enum's formatted name.
		string text = string.Format(ColumnCollection.b("", 2), DocEnumMapper.ToArrowTypeKey(arrowType), arrowLength);
		// Built once and stored in LookupTables for later calls. Dictionary.Add throws on a
		// repeated key, so every key must be distinct.
		if (LookupTables.ArrowSettingIndexes == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(45);
			dictionary.Add(ColumnCollection.b("", 2), 0);
			dictionary.Add(ColumnCollection.b("", 2), 1);
			dictionary.Add(ColumnCollection.b("", 2), 2);
			dictionary.Add(ColumnCollection.b("", 2), 3);
			dictionary.Add(ColumnCollection.b("", 2), 4);
			dictionary.Add(ColumnCollection.b("", 2), 5);
			dictionary.Add(ColumnCollection.b("", 2), 6);
			dictionary.Add(ColumnCollection.b("", 2), 7);
			dictionary.Add(ColumnCollection.b("", 2), 8);
			dictionary.Add(ColumnCollection.b("", 2), 9);
			dictionary.Add(ColumnCollection.b("", 2), 10);
			dictionary.Add(ColumnCollection.b("", 2), 11);
			dictionary.Add(ColumnCollection.b("", 2), 12);
			dictionary.Add(ColumnCollection.b("", 2), 13);
			dictionary.Add(ColumnCollection.b("", 2), 14);
			dictionary.Add(ColumnCollection.b("", 2), 15);
			dictionary.Add(ColumnCollection.b("", 2), 16);
			dictionary.Add(ColumnCollection.b("", 2), 17);
			dictionary.Add(ColumnCollection.b("", 2), 18);
			dictionary.Add(ColumnCollection.b("", 2), 19);
			dictionary.Add(ColumnCollection.b("", 2), 20);
			dictionary.Add(ColumnCollection.b("", 2), 21);
			dictionary.Add(ColumnCollection.b("", 2), 22);
			dictionary.Add(ColumnCollection.b("", 2), 23);
			dictionary.Add(ColumnCollection.b("", 2), 24);
			dictionary.Add(ColumnCollection.b("", 2), 25);
			dictionary.Add(ColumnCollection.b("", 2), 26);
			dictionary.Add(ColumnCollection.b("", 2), 27);
			dictionary.Add(ColumnCollection.b("", 2), 28);
			dictionary.Add(ColumnCollection.b("", 2), 29);
			dictionary.Add(ColumnCollection.b("", 2), 30);
			dictionary.Add(ColumnCollection.b("", 2), 31);
			dictionary.Add(ColumnCollection.b("", 2), 32);
			dictionary.Add(ColumnCollection.b("", 2), 33);
			dictionary.Add(ColumnCollection.b("", 2), 34);
			dictionary.Add(ColumnCollection.b("", 2), 35);
			dictionary.Add(ColumnCollection.b("", 2), 36);
			dictionary.Add(ColumnCollection.b("", 2), 37);
			dictionary.Add(ColumnCollection.b("", 2), 38);
			dictionary.Add(ColumnCollection.b("", 2), 39);
			dictionary.Add(ColumnCollection.b("", 2), 40);
			dictionary.Add(ColumnCollection.b("", 2), 41);
			dictionary.Add(ColumnCollection.b("", 2), 42);
			dictionary.Add(ColumnCollection.b("", 2), 43);
			dictionary.Add(ColumnCollection.b("", 2), 44);
			LookupTables.ArrowSettingIndexes = dictionary;
		}
		int index;
		// A key missing from the table returns a fixed fallback entry rather than failing.
		if (!LookupTables.ArrowSettingIndexes.TryGetValue(text, out index))
		{
			return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
		}
		// Each table index selects its own four-string entry. Any index outside 0–44 falls through
		// to the final fallback.
		switch (index)
		{
			case 0:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 1:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 2:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 3:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 4:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 5:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 6:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 7:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 8:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 9:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 10:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 11:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 12:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 13:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 14:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 15:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 16:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 17:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 18:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 19:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 20:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 21:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 22:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 23:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 24:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 25:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 26:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 27:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 28:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 29:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 30:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 31:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 32:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 33:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 34:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 35:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 36:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 37:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 38:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 39:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 40:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 41:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 42:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 43:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
			case 44:
				return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
		}
		return CreateEntry(ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2), ColumnCollection.b("", 2));
	}

	/// <summary>
	/// Packs the four strings into a new KeyValueEntry. Each call returns a separate instance.
	/// </summary>
	private static KeyValueEntry CreateEntry(string name, string tag, string key, string value)
	{
		return new KeyValueEntry
		{
			Name = name,
			Tag = tag,
			Key = key,
			Value = value
		};
	}

	internal static string FormatFloatValue(object value)
	{
		// The unboxing cast requires a boxed float. A boxed double or int throws
		// InvalidCastException.
		return string.Format(ColumnCollection.b("", 5), DateFormatter.ToInvariantString((double)(float)value));
	}

	internal static void ApplyPositionSetting(string value, NamedStyle style, CharacterFormat format, int attributeId)
	{
		// A value ending in the looked-up suffix sets a percentage position on the style.
		// Otherwise it is parsed to points and stored as attributeId on the character format.
		if (value.EndsWith(ColumnCollection.b("", 5)))
		{
			style.SetPositionPercent(DateFormatter.ParseDouble(value.Replace(ColumnCollection.b("", 5), "")));
		}
		else
		{
			format.SetAttr(attributeId, ParseLengthToSingle(value));
		}
	}

	internal static bool IsParsableNumber(string value)
	{
		// Any exception from DateFormatter.ParseInt counts as not a number, so no parse error
		// escapes this method.
		try
		{
			DateFormatter.ParseInt(value);
		}
		catch
		{
			return false;
		}
		return true;
	}

	internal static float ParseLengthToSingle(string value)
	{
		// A bare integer first gets a default unit through a template, so it then passes the
		// suffix check. Without a recognised suffix the result is 0. The final branch scales by a
		// tenth before converting centimetres to points.
		if (IsParsableNumber(value))
		{
			value = string.Format(ColumnCollection.b("", 14), value);
		}
		if (!HasLengthUnitSuffix(value))
		{
			return 0f;
		}
		double num2 = GetNumericPart(value);
		string text = GetUnitSuffix(value);
		double num;
		if (text == ColumnCollection.b("", 14))
		{
			num = LengthUnits.ConvertToPoints(num2);
		}
		else if (text == ColumnCollection.b("", 14))
		{
			num = num2;
		}
		else if (text == ColumnCollection.b("", 14))
		{
			num = ConvertCentimetersToPoints(num2);
		}
		else
		{
			num = ConvertCentimetersToPoints(num2 / 10.0);
		}
		return (float)num;
	}

	internal static bool IsAutoValue(string value)
	{
		return value == ColumnCollection.b("", 11);
	}

	internal static bool IsKnownBorderStyle(string value)
	{
		if (value == null)
		{
			return false;
		}
		// Built once and cached in LookupTables. All eleven keys must be distinct or Add throws.
		if (LookupTables.BorderStyleIndexes == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
			dictionary.Add(ColumnCollection.b("", 13), 0);
			dictionary.Add(ColumnCollection.b("", 13), 1);
			dictionary.Add(ColumnCollection.b("", 13), 2);
			dictionary.Add(ColumnCollection.b("", 13), 3);
			dictionary.Add(ColumnCollection.b("", 13), 4);
			dictionary.Add(ColumnCollection.b("", 13), 5);
			dictionary.Add(ColumnCollection.b("", 13), 6);
			dictionary.Add(ColumnCollection.b("", 13), 7);
			dictionary.Add(ColumnCollection.b("", 13), 8);
			dictionary.Add(ColumnCollection.b("", 13), 9);
			dictionary.Add(ColumnCollection.b("", 13), 10);
			LookupTables.BorderStyleIndexes = dictionary;
		}
		int index;
		if (!LookupTables.BorderStyleIndexes.TryGetValue(value, out index))
		{
			return false;
		}
		// Only indexes 1 to 10 count as known. The key at index 0 is in the table but still
		// returns false.
		return index >= 1 && index <= 10;
	}

	internal static string FormatRatioPercent(object value, object total)
	{
		// Both arguments must be boxed floats. The percent is clamped to ±100, so 3 / 2 gives 150
		// and prints as 100, while −3 / 2 prints as −100.
		int num = MathRounding.Round((float)value * 100.0 / (float)total);
		if (Math.Abs(num) > 100)
		{
			num = Math.Sign(num) * 100;
		}
		return string.Format(ColumnCollection.b("", 13), DateFormatter.ToInvariantString((double)num));
	}

	internal static int ParseLengthToRoundedInt(string value, int total)
	{
		// Converts int total to float, scales, and rounds the float result to an int.
		return (int)MathRounding.Round(ScaleAgainstPercent(value, total));
	}

	internal static float ScaleAgainstPercent(string value, float total)
	{
		// A value that begins with the delimiter, or contains none, yields 0. Otherwise the number
		// before the delimiter is rounded and taken as a percent of total. For example, 25 against
		// 200 gives 50.
		if (value.StartsWith(ColumnCollection.b("", 12)))
		{
			return 0f;
		}
		int num = value.IndexOf(ColumnCollection.b("", 12));
		return num != -1 ? ((float)MathRounding.Round(DateFormatter.ParseDouble(value.Substring(0, num))) * total) / 100f : 0f;
	}

	internal static string FormatColorValue(Color color, bool useBlackIfEmpty)
	{
		// Only an empty colour with useBlackIfEmpty set is replaced by black. Otherwise
		// Transparent maps to a fixed string and Empty to "".
		if (useBlackIfEmpty && color.IsEmpty)
		{
			color = Color.Black;
		}
		else
		{
			if (color == Color.Transparent)
			{
				return ColumnCollection.b("", 16);
			}
			if (color.IsEmpty)
			{
				return "";
			}
		}
		// One specific ARGB colour yields a fixed string. Any other colour is written as decimal
		// components, with alpha left blank when it is 255 or 0.
		return (!(color == Color.FromArgb(239, 240, 2, 0))) ? string.Format(ColumnCollection.b("", 16), (int)color.A == 255 || color.A == 0 ? "" : DateFormatter.ToInvariantString((int)color.A), DateFormatter.ToInvariantString((int)color.R), DateFormatter.ToInvariantString((int)color.G), DateFormatter.ToInvariantString((int)color.B)) : ColumnCollection.b("", 16);
	}

	internal static string FormatColor(Color color)
	{
		return FormatColorValue(color, true);
	}

	internal static Color ParseColorHex(string value)
	{
		// A looked-up keyword returns Transparent. Any other string must start with '#', and an
		// empty string makes the index throw. TrimStart removes every leading '#'.
		if (value == ColumnCollection.b("", 3))
		{
			return Color.Transparent;
		}
		if (value[0] != '#')
		{
			return Color.Empty;
		}
		value = value.TrimStart('#');
		if (value.Length == 6)
		{
			return Color.FromArgb(DateFormatter.ParseHex(value.Substring(0, 2)), DateFormatter.ParseHex(value.Substring(2, 2)), DateFormatter.ParseHex(value.Substring(4, 2)));
		}
		// Eight digits are read as alpha first. For example, "#80FF0000" gives A = 128, R = 255, G
		// = 0 and B = 0. Lengths other than 6 or 8 return Color.Empty.
		if (value.Length == 8)
		{
			return Color.FromArgb(DateFormatter.ParseHex(value.Substring(0, 2)), DateFormatter.ParseHex(value.Substring(2, 2)), DateFormatter.ParseHex(value.Substring(4, 2)), DateFormatter.ParseHex(value.Substring(6, 2)));
		}
		return Color.Empty;
	}

	private static int ParseFraction(string value, bool invert)
	{
		double num;
		// A value with the looked-up suffix is divided by 100, and a bare value is used as is.
		// With invert set, 25 plus the suffix gives 1 − 0.25 = 0.75 before DoubleToFixed.
		if (value.EndsWith(ColumnCollection.b("", 0)))
		{
			num = DateFormatter.ParseDouble(value.Replace(ColumnCollection.b("", 0), "")) / 100.0;
		}
		else
		{
			num = DateFormatter.ParseDouble(value);
		}
		return LengthUnits.DoubleToFixed(invert ? (1.0 - num) : num);
	}

	internal static int ParseIntegerValue(string value)
	{
		return ParseFraction(value, false);
	}

	internal static int ParsePercentage(string value)
	{
		return ParseFraction(value, true);
	}

	private static string FormatFraction(int value, bool invert)
	{
		// Rounds to a whole percent before the optional inversion. For example, a fixed value of
		// 0.3 gives 30, or 70 when inverted.
		double num = System.Math.Round(LengthUnits.FixedToDouble(value) * 100.0);
		return string.Format(ColumnCollection.b("", 9), DateFormatter.ToInvariantString((double)(invert ? (100.0 - num) : num)));
	}

	internal static string FormatPercentage(int value)
	{
		return FormatFraction(value, false);
	}

	internal static string FormatClampedPercent(int value)
	{
		return FormatFraction(value, true);
	}

	internal static string FormatColorComponents(ShadingFormat shading)
	{
		Color foreColor = shading.GetForeColor();
		Color backColor = shading.GetBackColor();
		WelriTec.TextureStyle texture = shading.GetTexture();
		// A patterned texture blends each fore and back channel by the texture's ratio. Alpha is
		// left blank when the fore colour's alpha is 255 or 0.
		if (texture != WelriTec.TextureStyle.TextureNone && texture != WelriTec.TextureStyle.TextureNil)
		{
			double ratio = DocEnumMapper.GetTextureRatio(texture);
			string alpha = (foreColor.A == 255 || foreColor.A == 0) ? "" : BlendComponent(foreColor.A, backColor.A, ratio);
			string red = BlendComponent(foreColor.R, backColor.R, ratio);
			string green = BlendComponent(foreColor.G, backColor.G, ratio);
			string blue = BlendComponent(foreColor.B, backColor.B, ratio);
			return string.Format(ColumnCollection.b("", 7), alpha, red, green, blue);
		}
		// With no texture, only the background is written. It returns null when the background is
		// empty or transparent.
		if (backColor.IsEmpty || backColor == Color.Transparent)
		{
			return null;
		}
		return FormatColor(backColor);
	}

	private static string BlendComponent(int foreValue, int backValue, double ratio)
	{
		// The rules are checked in order. A ratio of 1 keeps the foreground. Two zero channels
		// give 255 − 255 × ratio, so 0.25 yields 191. A foreground of 255 keeps the background.
		// Otherwise the larger value is reduced by ratio times the gap, so 100 and 200 at 0.5 give
		// 150. The byte cast truncates.
		if (ratio == 1.0)
		{
			return DateFormatter.ToInvariantString(foreValue);
		}
		if (foreValue == 0 && backValue == 0)
		{
			return DateFormatter.ToInvariantString((int)(byte)(255.0 - 255.0 * ratio));
		}
		if (foreValue == 255)
		{
			return DateFormatter.ToInvariantString(backValue);
		}
		int max = Math.Max(foreValue, backValue);
		int difference = Math.Abs(foreValue - backValue);
		int blended = (byte)(max - difference * ratio);
		return DateFormatter.ToInvariantString(blended);
	}

	internal static string ResolveRunAttribute(bool inherit, IRunAttrSource source, int attributeId, string trueValue)
	{
		return ResolveRunAttributeOrDefault(inherit, source, attributeId, trueValue, (string)null);
	}

	internal static string ResolveRunAttributeOrDefault(bool inherit, IRunAttrSource source, int attributeId, string trueValue, string falseValue)
	{
		object obj = new RunAttributeResolver(inherit).Resolve(source, attributeId);
		// An unresolved attribute gives null. A resolved value must be a boxed bool, which selects
		// trueValue or falseValue. ResolveRunAttribute passes null as falseValue.
		return obj == null ? (string)null : ((bool)obj ? trueValue : falseValue);
	}

	internal static string SanitizeIdentifier(string text)
	{
		if (!StringHelper.IsNotEmpty(text))
		{
			return text;
		}
		string result = text;
		// Each match is passed to DateFormatter.ParseHex with only its underscores trimmed, so the
		// 'x' is still there. Replace swaps every copy of that sequence, so repeated matches later
		// find nothing left to replace.
		MatchCollection matchCollection = encodedCharPattern.Matches(text);
		foreach (Match match in matchCollection)
		{
			string value = match.Value;
			if (StringHelper.IsNotEmpty(value))
			{
				char c = (char)DateFormatter.ParseHex(value.Trim('_'));
				result = result.Replace(value, c.ToString());
			}
		}
		return result;
	}

	internal static string EscapeSpecialCharacters(string text)
	{
		if (!StringHelper.IsNotEmpty(text))
		{
			return text;
		}
		string result = text;
		// Only an ASCII letter in the first position is rewritten to its hex code, using two
		// nested templates.
		MatchCollection firstMatches = letterPattern.Matches(text.Substring(0, 1));
		if (firstMatches.Count > 0)
		{
			string code = DateFormatter.ToHex((int)firstMatches[0].Value[0]);
			result = string.Format(ColumnCollection.b("", 5), string.Format(ColumnCollection.b("", 5), code), text.Substring(1));
		}
		// Matches come from the original text after its first character. Each Replace acts on the
		// whole accumulated result, including the already rewritten prefix and every repeat of the
		// same character.
		foreach (Match match in escapeCharPattern.Matches(text.Substring(1)))
		{
			string code = DateFormatter.ToHex((int)match.Value[0]);
			result = result.Replace(match.Value, string.Format(ColumnCollection.b("", 5), code));
		}
		return result;
	}

	internal static string ResolvePathSetting(string path, string baseDirectory, bool unused)
	{
		string text = path;
		// An absolute URI is returned unchanged. An empty path, or one containing an excluded
		// character, returns "".
		if (PathResolver.IsAbsoluteUri(text))
		{
			return text;
		}
		if (!IsRelativeName(text))
		{
			return "";
		}
		if (PathResolver.IsRootedPath(text))
		{
			text = PathResolver.ToFileUri(text);
		}
		else
		{
			// Leading slashes and backslashes are removed so that PathResolver.Combine keeps the
			// base directory.
			text = text.TrimStart(pathSeparators);
			text = PathResolver.Combine(baseDirectory, text);
			text = string.Format(ColumnCollection.b("", 7), text);
		}
		// One looked-up substring is replaced by another in the final result, whichever branch
		// built it.
		text = text.Replace(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
		return text;
	}

	internal static bool HasPositiveSecondToken(string value)
	{
		// Any value other than the looked-up one is split on spaces, and its second token is
		// parsed as a unit length. A value with fewer than two tokens makes the index throw.
		if (value != ColumnCollection.b("", 17))
		{
			return ParseLengthToTwips(value.Split(new char[1] { ' ' })[1]) > 0;
		}
		return false;
	}

	internal static string RemoveMarkers(string value)
	{
		return value.Replace(ColumnCollection.b("", 15), "");
	}

	private static bool IsRelativeName(string value)
	{
		// True for a non-empty string that contains none of excludedChars.
		return StringHelper.IsNotEmpty(value) && value.IndexOfAny(excludedChars) == -1;
	}

	/// <summary>
	/// Backs ApplyScale. Setting it directly bypasses the smaller-side calculation in UpdateScale.
	/// </summary>
	public static double ScaleFactor
	{
		get
		{
			return scaleFactor;
		}
		set
		{
			scaleFactor = value;
		}
	}
}
