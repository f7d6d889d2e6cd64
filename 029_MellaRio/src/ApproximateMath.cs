/*
 * Spreadsheet-style arithmetic, comparison, negation and rounding on loosely typed operands, where
 * a result is a boxed double or bool, or an ErrorValue2 passed through or produced. Each binary
 * operation first runs its operands through FormulaHelper.ParseNumericText with the value from
 * workbook.Document().xip(). It returns any non-double outcome unchanged before doing the double
 * arithmetic. Addition, subtraction and multiplication hand arrays to JaggedArrayMath instead.
 * DateTime operands become serial dates through FormatDetector.ToSerialDate. Subtraction relies on
 * AreApproximatelyEqual, which reads the PowersOfTen table filled by the static constructor.
 */
using System;

internal class ApproximateMath
{
	internal const int MaxDecimalDigits = 15;

	/// <summary>
	/// Index n holds 10^-n for n from 0 to 30, so a tolerance exponent can be looked up instead of
	/// computed with Math.Pow.
	/// </summary>
	internal static double[] PowersOfTen;

	static ApproximateMath()
	{
		PowersOfTen = new double[]
		{
			1.0, 0.1, 0.01, 0.001, 0.0001, 1E-05, 1E-06, 1E-07, 1E-08, 1E-09,
			1E-10, 1E-11, 1E-12, 1E-13, 1E-14, 1E-15, 1E-16, 1E-17, 1E-18, 1E-19,
			1E-20, 1E-21, 1E-22, 1E-23, 1E-24, 1E-25, 1E-26, 1E-27, 1E-28, 1E-29,
			1E-30
		};
	}

	public ApproximateMath()
	{
	}

	/// <summary>
	/// Tolerance scales with the magnitude of first. For first = 1234.5, Log10 is about 3.09 and
	/// truncates to 3, so num = 11 and the operands match when they differ by less than 1E-11.
	/// </summary>
	internal static bool AreApproximatelyEqual(double first, double second)
	{
		double num2 = Math.Abs(first - second);
		// Only a difference of exactly zero is below double.Epsilon, the smallest positive double.
		if (num2 < double.Epsilon)
		{
			return true;
		}
		// Differences of 1E-4 or more are never treated as close. The comparison is negated so a
		// NaN difference, as from two equal infinities, also lands on exact equality.
		if (!(num2 < 0.0001))
		{
			return first == second;
		}
		int num = 14 - (int)Math.Log10(Math.Abs(first));
		// When |first| is 1E15 or more, num is negative and only exact equality counts.
		if (num < 0)
		{
			return first == second;
		}
		if (num < PowersOfTen.Length)
		{
			return num2 < PowersOfTen[num];
		}
		return num2 < Math.Pow(10.0, -num);
	}

	/// <summary>
	/// Null and false give 0, true gives 1, and dates give their absolute serial number. Any other
	/// type, strings included, gives ErrorValue2.Value.
	/// </summary>
	internal static object GetMagnitude(object value, bool use1904)
	{
		if (value == null)
		{
			return 0.0;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			if (!(bool)value)
			{
				return 0.0;
			}
			return 1.0;
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			return Math.Abs((double)value);
		case TypeCode.DateTime:
			return Math.Abs(FormatDetector.ToSerialDate((DateTime)value, use1904));
		default:
			return ErrorValue2.Value;
		}
	}

	/// <summary>
	/// A negative exponent becomes the reciprocal of the positive power, so Power(2, -3) = 1 /
	/// IntegerPower(2, 3) = 0.125. Whole-number exponents take the exact repeated-multiplication
	/// path.
	/// </summary>
	public static double Power(double value, double exponent)
	{
		if (exponent < 0.0)
		{
			return 1.0 / Power(value, 0.0 - exponent);
		}
		int num = (int)exponent;
		if (exponent == num)
		{
			return IntegerPower(value, num);
		}
		return Math.Pow(value, exponent);
	}

	/// <summary>
	/// Square-and-multiply: each set bit of the exponent multiplies the current square into the
	/// result. For 3^5, bit 1 gives num = 3 and value = 9, bit 0 squares to 81, and bit 1 gives
	/// 243. A zero base returns 0 before the exponent is checked, so 0^0 gives 0 here.
	/// </summary>
	public static double IntegerPower(double value, int exponent)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		if (exponent == 0)
		{
			return 1.0;
		}
		double num = 1.0;
		while (exponent != 0)
		{
			int num2 = exponent % 2;
			int num3 = exponent / 2;
			if (num2 != 0)
			{
				num *= value;
			}
			value *= value;
			exponent = num3;
		}
		return num;
	}

	public static double RoundToDigits(double value, int digits)
	{
		// More than 13 digits cannot change a value already limited to about 15 significant
		// digits, so it is returned as is.
		if (digits > 13)
		{
			return value;
		}
		if (digits > 0 && digits != 1)
		{
			// 7.92E28 is the decimal type's limit. Larger magnitudes are rounded as doubles, first
			// to 13 places to shed binary noise.
			if (!(Math.Abs(value) < 7.922816251426434E+28))
			{
				return Math.Round(Math.Round(value, 13), digits, MidpointRounding.AwayFromZero);
			}
			// Converting to decimal keeps about 15 significant digits, so 2.675 becomes exactly
			// 2.675 and rounds away from zero to 2.68.
			decimal d = (decimal)value;
			d = Math.Round(d, digits, MidpointRounding.AwayFromZero);
			return (double)d;
		}
		// Digits of 1 or less use scaling with half-up on the magnitude. For 1234 with digits -2:
		// 12.34 + 0.5 floors to 12, then 12 / 0.01 = 1200. For -2.5 with digits 0, Ceiling(-3.0)
		// gives -3.
		double num = Math.Pow(10.0, digits);
		if (value > 0.0)
		{
			return Math.Floor(value * num + 0.5) / num;
		}
		return Math.Ceiling(value * num - 0.5) / num;
	}

	/// <summary>
	/// Null operands count as 0. isAddition picks addition or subtraction, both here and in the
	/// array path.
	/// </summary>
	internal static object AddValues(Workbook2 workbook, object first, object second, bool isAddition)
	{
		if (first == null)
		{
			first = 0.0;
		}
		if (second == null)
		{
			second = 0.0;
		}
		if (first is Array || second is Array)
		{
			return JaggedArrayMath.ApplyPairwiseWithFlag(workbook, first, second, isAddition);
		}
		double num = 0.0;
		double num2 = 0.0;
		// The first operand is parsed and checked before the second, so its error wins when both
		// fail.
		first = FormulaHelper.ParseNumericText(first, workbook.Document().xip());
		if (!(first is double))
		{
			return first;
		}
		num = (double)first;
		second = FormulaHelper.ParseNumericText(second, workbook.Document().xip());
		if (!(second is double))
		{
			return second;
		}
		num2 = (double)second;
		if (isAddition)
		{
			// Rounding to 13 places removes binary noise, so 0.1 + 0.2 yields 0.3 rather than
			// 0.30000000000000004.
			return Math.Round(num + num2, 13);
		}
		// Operands equal within AreApproximatelyEqual's tolerance subtract to exactly 0.
		if (AreApproximatelyEqual(num, num2))
		{
			return 0.0;
		}
		return num - num2;
	}

	internal static object MultiplyValues(Workbook2 workbook, object first, object second)
	{
		// A null operand gives 0 even when the other operand is an error, because nulls are
		// checked before errors.
		if (first == null)
		{
			return 0.0;
		}
		if (second == null)
		{
			return 0.0;
		}
		if (first is ErrorValue2)
		{
			return first;
		}
		if (second is ErrorValue2)
		{
			return second;
		}
		if (first is Array || second is Array)
		{
			return JaggedArrayMath.ApplyPairwise(workbook, first, second);
		}
		first = FormulaHelper.ParseNumericText(first, workbook.Document().xip());
		if (first is ErrorValue2)
		{
			return first;
		}
		// The cast expects ParseNumericText to return a double whenever it does not return an
		// ErrorValue2.
		double num = (double)first;
		second = FormulaHelper.ParseNumericText(second, workbook.Document().xip());
		if (second is ErrorValue2)
		{
			return second;
		}
		double num2 = (double)second;
		return num * num2;
	}

	internal static object DivideValues(Workbook2 workbook, object dividend, object divisor)
	{
		dividend = FormulaHelper.ParseNumericText(dividend, workbook.Document().xip());
		if (dividend is ErrorValue2)
		{
			return dividend;
		}
		divisor = FormulaHelper.ParseNumericText(divisor, workbook.Document().xip());
		if (divisor is ErrorValue2)
		{
			return divisor;
		}
		double num = (double)dividend;
		double num2 = (double)divisor;
		// Only an exact zero divisor is below double.Epsilon, and it yields ErrorValue2.Div0.
		if (Math.Abs(num2) < double.Epsilon)
		{
			return ErrorValue2.Div0;
		}
		return num / num2;
	}

	/// <summary>
	/// Yields a bool or a propagated error. Null equals only null; null against an error yields
	/// that error. When both operands are errors, first wins.
	/// </summary>
	internal static object ValuesEqual(Workbook2 workbook, object first, object second)
	{
		if (first == null)
		{
			if (second == null)
			{
				return true;
			}
			return second is ErrorValue2 ? second : false;
		}
		if (first is ErrorValue2)
		{
			return first;
		}
		if (second is ErrorValue2)
		{
			return second;
		}
		TypeCode typeCode = Type.GetTypeCode(first.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			// Booleans compare by text, so true equals the string "True".
			return first.ToString() == second.ToString();
		}
		switch (typeCode)
		{
		case TypeCode.Double:
		{
			double num = (double)first;
			// Numeric text is parsed with double.Parse. Other text is tried as a date and compared
			// by serial number, and a failed date parse gives false.
			switch (Type.GetTypeCode(second.GetType()))
			{
			case TypeCode.Double:
				return num == (double)second;
			case TypeCode.DateTime:
				return num == FormatDetector.ToSerialDate((DateTime)second, workbook.Document().xip());
			case TypeCode.String:
			{
				string text = (string)second;
				if (SpreadsheetUtilities.IsNumericCandidate(text))
				{
					return num == double.Parse(text);
				}
				try
				{
					DateTime dateTime = DateTime.Parse(text);
					return num == FormatDetector.ToSerialDate(dateTime, workbook.Document().xip());
				}
				catch
				{
					return false;
				}
			}
			default:
				return false;
			}
		}
		case TypeCode.DateTime:
			switch (Type.GetTypeCode(second.GetType()))
			{
			case TypeCode.Double:
				// Swapping the arguments sends every number–date comparison through the Double
				// branch, so the comparison logic lives in one place.
				return ValuesEqual(workbook, second, first);
			case TypeCode.DateTime:
				return (DateTime)first == (DateTime)second;
			case TypeCode.String:
			{
				string text = (string)second;
				if (SpreadsheetUtilities.IsNumericCandidate(text))
				{
					double num2 = double.Parse(text);
					// The recursion takes first as a date and num2 as a double, swaps them, and
					// compares the serial date in the Double branch.
					return ValuesEqual(workbook, first, num2);
				}
				try
				{
					DateTime dateTime = DateTime.Parse(text);
					return (DateTime)first == dateTime;
				}
				catch
				{
					return false;
				}
			}
			default:
				return false;
			}
		case TypeCode.String:
			switch (Type.GetTypeCode(second.GetType()))
			{
			case TypeCode.Double:
			case TypeCode.DateTime:
				return ValuesEqual(workbook, second, first);
			case TypeCode.String:
				// String comparison is ordinal and case-sensitive.
				return (string)first == (string)second;
			default:
				return false;
			}
		default:
			return false;
		}
	}

	/// <summary>
	/// Yields the logical negation. Null and zero give true, nonzero numbers and dates give false,
	/// and other types give ErrorValue2.Value.
	/// </summary>
	internal static object ConvertToBoolean(Workbook2 workbook, object value)
	{
		if (value == null)
		{
			return true;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return !(bool)value;
		}
		double num;
		switch (typeCode)
		{
		case TypeCode.Double:
			num = (double)value;
			break;
		case TypeCode.DateTime:
			num = FormatDetector.ToSerialDate((DateTime)value, workbook.Document().xip());
			break;
		default:
			return ErrorValue2.Value;
		}
		if (num != 0.0)
		{
			return false;
		}
		return true;
	}

	internal static object PowerValues(Workbook2 workbook, object baseValue, object exponentValue)
	{
		baseValue = FormulaHelper.ParseNumericText(baseValue, workbook.Document().xip());
		if (baseValue is ErrorValue2)
		{
			return baseValue;
		}
		exponentValue = FormulaHelper.ParseNumericText(exponentValue, workbook.Document().xip());
		if (exponentValue is ErrorValue2)
		{
			return exponentValue;
		}
		double num = (double)baseValue;
		double num2 = (double)exponentValue;
		// With a zero base, a negative exponent gives Div0 and a zero exponent gives Num.
		if (Math.Abs(num) < double.Epsilon)
		{
			if ((double)exponentValue < 0.0)
			{
				return ErrorValue2.Div0;
			}
			if (Math.Abs(num2) < double.Epsilon)
			{
				return ErrorValue2.Num;
			}
		}
		double result;
		if (num < 0.0)
		{
			if (Math.Abs(num2) < double.Epsilon)
			{
				return 1.0;
			}
			// A fractional exponent on a negative base is taken as a root of order 1/exponent. An
			// even order, as in (-4)^0.5, gives Num. An odd order negates the power of the
			// magnitude, so (-8)^(1/3) gives about -2.
			if (Math.Abs(num2) < 1.0)
			{
				double num3 = 1.0 / num2;
				if (num3 % 2.0 == 0.0)
				{
					return ErrorValue2.Num;
				}
				result = 0.0 - Math.Pow(0.0 - num, num2);
				if (double.IsNaN(result))
				{
					return ErrorValue2.Num;
				}
				return result;
			}
		}
		// Other negative-base cases reach Math.Pow, whose NaN for non-integer exponents becomes
		// Num.
		result = Math.Pow((double)baseValue, (double)exponentValue);
		if (double.IsNaN(result))
		{
			return ErrorValue2.Num;
		}
		return result;
	}

	/// <summary>
	/// Truncates toward zero at the given number of decimal places. For 0.29 with 2 places, the
	/// scaled 28.999999999999996 rounds to 29 at 13 places, then floors to give 0.29.
	/// </summary>
	internal static object RoundToSignificantDigits(object value, object digits, Workbook2 workbook)
	{
		value = FormulaHelper.ParseNumericText(value, workbook.Document().xip());
		if (!(value is double))
		{
			return value;
		}
		double num = (double)value;
		digits = FormulaHelper.ParseNumericText(digits, workbook.Document().xip());
		if (!(digits is double))
		{
			return digits;
		}
		int num2 = (int)ValueConverter.ToDouble(digits);
		// Below -308 the scale factor 10^digits underflows toward zero, so Num is returned
		// instead.
		if (num2 < -308)
		{
			return ErrorValue2.Num;
		}
		double num3 = Math.Pow(10.0, num2);
		num *= num3;
		if (num < 2147483647.0 && num > -2147483648.0)
		{
			int num4 = (int)num;
			// The length counts a minus sign as well. For -256.7 it is 4, which allows rounding to
			// 11 places.
			int num5 = num4.ToString().Length;
			if (num5 < 15)
			{
				num = Math.Round(num, 15 - num5);
			}
		}
		if (num > 0.0)
		{
			return Math.Floor(num) / num3;
		}
		return Math.Ceiling(num) / num3;
	}

	internal static object RaiseToInteger(object value, object digits, Workbook2 workbook)
	{
		value = FormulaHelper.ParseNumericText(value, workbook.Document().xip());
		if (!(value is double))
		{
			return value;
		}
		digits = FormulaHelper.ParseNumericText(digits, workbook.Document().xip());
		if (!(digits is double))
		{
			return digits;
		}
		// Digits truncate toward zero through the int cast before RoundToDigits applies them.
		int num = (int)ValueConverter.ToDouble(digits);
		return RoundToDigits((double)value, num);
	}

	/// <summary>
	/// Same scaling and noise cleanup as RoundToSignificantDigits, but rounds away from zero. 3.141
	/// with 2 places scales to 314.1, takes the ceiling 315, and gives 3.15.
	/// </summary>
	internal static object RoundToSignificantDigitsSafe(object value, object digits, Workbook2 workbook)
	{
		value = FormulaHelper.ParseNumericText(value, workbook.Document().xip());
		if (!(value is double))
		{
			return value;
		}
		double num = (double)value;
		digits = FormulaHelper.ParseNumericText(digits, workbook.Document().xip());
		if (!(digits is double))
		{
			return digits;
		}
		int num2 = (int)ValueConverter.ToDouble(digits);
		if (num2 < -308)
		{
			return ErrorValue2.Num;
		}
		double num3 = Math.Pow(10.0, num2);
		num *= num3;
		if (num < 2147483647.0 && num > -2147483648.0)
		{
			int num4 = (int)num;
			int num5 = num4.ToString().Length;
			if (num5 < 15)
			{
				num = Math.Round(num, 15 - num5);
			}
		}
		if (num > 0.0)
		{
			return Math.Ceiling(num) / num3;
		}
		return Math.Floor(num) / num3;
	}
}
