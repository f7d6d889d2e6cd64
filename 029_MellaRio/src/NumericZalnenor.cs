/*
 * Implements spreadsheet-style arithmetic, comparison and rounding on cell values held as object:
 * null, bool, double, DateTime, string, arrays and ErrorValue2 errors. Most operators first run
 * each operand through CellValueHelpers.FormatCellText with the workbook's date setting from
 * book.BookModel().xga(). If the result is an error, it is returned as the answer; otherwise it is
 * used as a double. Array operands are handed to JaggedArrayZalnenor. The tolerance table,
 * ApproxEquals, Power and RoundDecimal are shared helpers for these operators.
 */
using System;

internal class NumericZalnenor
{
	internal const int DefaultPrecision = 15;

	/// <summary>
	/// Entry n holds 10^-n for n from 0 to 30, so ApproxEquals can look a tolerance up instead of
	/// calling Math.Pow.
	/// </summary>
	internal static double[] Tolerances = new double[31]
	{
		1.0,
		0.1,
		0.01,
		0.001,
		0.0001,
		1E-05,
		1E-06,
		1E-07,
		1E-08,
		1E-09,
		1E-10,
		1E-11,
		1E-12,
		1E-13,
		1E-14,
		1E-15,
		1E-16,
		1E-17,
		1E-18,
		1E-19,
		1E-20,
		1E-21,
		1E-22,
		1E-23,
		1E-24,
		1E-25,
		1E-26,
		1E-27,
		1E-28,
		1E-29,
		1E-30
	};

	/// <summary>
	/// Tolerance scales with the magnitude of left, keeping about 15 significant digits: for left
	/// 1234.5, Log10 gives 3, digits is 11 and the tolerance is 1E-11. Differences of 0.0001 or
	/// more, or a magnitude above 14, fall through to exact comparison.
	/// </summary>
	internal static bool ApproxEquals(double left, double right)
	{
		double difference = Math.Abs(left - right);
		if (difference < double.Epsilon)
		{
			return true;
		}
		if (difference < 0.0001)
		{
			int magnitude = (int)Math.Log10(Math.Abs(left));
			int digits = 14 - magnitude;
			if (digits >= 0)
			{
				if (digits < Tolerances.Length)
				{
					return difference < Tolerances[digits];
				}
				return difference < Math.Pow(10.0, -digits);
			}
		}
		return left == right;
	}

	/// <summary>
	/// Null counts as 0 and booleans as 0 or 1. Dates become their serial number under the given
	/// 1904 setting before the sign is dropped. Any other type yields ErrorValue2.Value.
	/// </summary>
	internal static object AbsoluteValue(object value, bool date1904)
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
			return Math.Abs(DateConverter.asia((DateTime)value, date1904));
		default:
			return ErrorValue2.Value;
		}
	}

	/// <summary>
	/// A negative exponent becomes the reciprocal of the positive power, so Power(2, -3) is 1 / 8.
	/// Whole exponents use PowerByInteger; fractional ones use Math.Pow.
	/// </summary>
	public static double Power(double value, double exponent)
	{
		if (exponent < 0.0)
		{
			return 1.0 / Power(value, 0.0 - exponent);
		}
		int integerExponent = (int)exponent;
		if (exponent == integerExponent)
		{
			return PowerByInteger(value, integerExponent);
		}
		return Math.Pow(value, exponent);
	}

	/// <summary>
	/// Exponentiation by squaring over the bits of a non-negative exponent. For 3^5, bit 1 gives
	/// result 3 and value 9; bit 0 squares value to 81; the last bit gives 243. A zero base is
	/// checked first, so 0^0 gives 0 here.
	/// </summary>
	public static double PowerByInteger(double value, int exponent)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		if (exponent == 0)
		{
			return 1.0;
		}
		double result = 1.0;
		while (exponent != 0)
		{
			int remainder = exponent % 2;
			int half = exponent / 2;
			if (remainder != 0)
			{
				result *= value;
			}
			value *= value;
			exponent = half;
		}
		return result;
	}

	public static double RoundDecimal(double value, int digits)
	{
		// Above 13 digits the value is returned unchanged.
		if (digits > 13)
		{
			return value;
		}
		// Half away from zero by hand: 2.5 with 0 digits gives floor(3.0) = 3, and -2.5 gives
		// ceiling(-3.0) = -3.
		if (digits <= 0 || digits == 1)
		{
			double scale = Math.Pow(10.0, digits);
			if (value > 0.0)
			{
				return Math.Floor(value * scale + 0.5) / scale;
			}
			return Math.Ceiling(value * scale - 0.5) / scale;
		}
		// Casting to decimal works only within decimal's range. Inside it, decimal rounding avoids
		// binary representation error; beyond it, the value is rounded to 13 places first.
		if (Math.Abs(value) < 7.9228162514264338E+28)
		{
			decimal number = (decimal)value;
			number = Math.Round(number, digits, MidpointRounding.AwayFromZero);
			return (double)number;
		}
		return Math.Round(Math.Round(value, 13), digits, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// The add flag chooses between sum and difference, and null operands count as 0. Sums are
	/// rounded to 13 places. A difference snaps to 0 when ApproxEquals holds: 0.3 - (0.1 + 0.2)
	/// differs by about 5.5E-17, below the 1E-14 tolerance for 0.3.
	/// </summary>
	internal static object Add(Workbook3 book, object left, object right, bool add)
	{
		if (left == null)
		{
			left = 0.0;
		}
		if (right == null)
		{
			right = 0.0;
		}
		if (left is Array || right is Array)
		{
			return JaggedArrayZalnenor.ApplyOperationToJagged(book, left, right, add);
		}
		double a = 0.0;
		double b = 0.0;
		// Left is converted and checked before right, so an error on the left wins.
		left = CellValueHelpers.FormatCellText(left, book.BookModel().xga());
		if (!(left is double))
		{
			return left;
		}
		a = (double)left;
		right = CellValueHelpers.FormatCellText(right, book.BookModel().xga());
		if (!(right is double))
		{
			return right;
		}
		b = (double)right;
		if (add)
		{
			double sum = a + b;
			return Math.Round(sum, 13);
		}
		if (ApproxEquals(a, b))
		{
			return 0.0;
		}
		double difference = a - b;
		return difference;
	}

	/// <summary>
	/// Null on either side returns 0 before any error check, so null times an error is 0. After
	/// conversion only errors are screened; anything else is cast to double.
	/// </summary>
	internal static object Multiply(Workbook3 book, object left, object right)
	{
		if (left == null)
		{
			return 0.0;
		}
		if (right == null)
		{
			return 0.0;
		}
		if (left is ErrorValue2)
		{
			return left;
		}
		if (right is ErrorValue2)
		{
			return right;
		}
		if (left is Array || right is Array)
		{
			return JaggedArrayZalnenor.ApplyOperationPairwise(book, left, right);
		}
		double a = 0.0;
		double b = 0.0;
		left = CellValueHelpers.FormatCellText(left, book.BookModel().xga());
		if (left is ErrorValue2)
		{
			return left;
		}
		a = (double)left;
		right = CellValueHelpers.FormatCellText(right, book.BookModel().xga());
		if (right is ErrorValue2)
		{
			return right;
		}
		b = (double)right;
		return a * b;
	}

	internal static object Divide(Workbook3 book, object left, object right)
	{
		left = CellValueHelpers.FormatCellText(left, book.BookModel().xga());
		if (left is ErrorValue2)
		{
			return left;
		}
		right = CellValueHelpers.FormatCellText(right, book.BookModel().xga());
		if (right is ErrorValue2)
		{
			return right;
		}
		double a = (double)left;
		double b = (double)right;
		// Only a divisor of zero magnitude is below double.Epsilon, so this returns a
		// division-by-zero error.
		if (Math.Abs(b) < double.Epsilon)
		{
			return ErrorValue2.DivideByZero;
		}
		double quotient = a / b;
		return quotient;
	}

	/// <summary>
	/// Returns a bool, or the first operand error found, left before right.
	/// </summary>
	internal static object AreEqual(Workbook3 book, object left, object right)
	{
		if (left is ErrorValue2)
		{
			return left;
		}
		if (right is ErrorValue2)
		{
			return right;
		}
		// An empty operand equals only another empty one, as the formula evaluators treat it.
		if (left == null || right == null)
		{
			return left == right;
		}
		TypeCode leftType = Type.GetTypeCode(left.GetType());
		if (leftType == TypeCode.Boolean)
		{
			// Booleans compare by their text, so true equals the string "True" but not 1.0.
			return left.ToString() == right.ToString();
		}
		switch (leftType)
		{
		case TypeCode.Double:
		{
			double number = (double)left;
			switch (Type.GetTypeCode(right.GetType()))
			{
			case TypeCode.Double:
				return number == (double)right;
			case TypeCode.DateTime:
				return number == DateConverter.asia((DateTime)right, book.BookModel().xga());
			case TypeCode.String:
			{
				string text = (string)right;
				if (SpreadsheetUtilities.IsNumericCandidate(text))
				{
					return number == double.Parse(text);
				}
				// Text that is not numeric is tried as a date; unparsable text is simply unequal.
				try
				{
					DateTime date = DateTime.Parse(text);
					return number == DateConverter.asia(date, book.BookModel().xga());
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
			switch (Type.GetTypeCode(right.GetType()))
			{
			case TypeCode.Double:
				// Mixed pairs swap operands to reuse the double branch, which handles every
				// partner type.
				return AreEqual(book, right, left);
			case TypeCode.DateTime:
				return (DateTime)left == (DateTime)right;
			case TypeCode.String:
			{
				string text = (string)right;
				if (SpreadsheetUtilities.IsNumericCandidate(text))
				{
					return AreEqual(book, left, double.Parse(text));
				}
				try
				{
					DateTime date = DateTime.Parse(text);
					return (DateTime)left == date;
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
			switch (Type.GetTypeCode(right.GetType()))
			{
			case TypeCode.Double:
			case TypeCode.DateTime:
				return AreEqual(book, right, left);
			case TypeCode.String:
				return (string)left == (string)right;
			default:
				return false;
			}
		default:
			return false;
		}
	}

	/// <summary>
	/// Null, false, zero and a date whose serial is zero are falsy. Strings and other types give
	/// ErrorValue2.Value.
	/// </summary>
	internal static object IsFalsy(Workbook3 book, object value)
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
		double number;
		switch (typeCode)
		{
		case TypeCode.Double:
			number = (double)value;
			return number == 0.0;
		case TypeCode.DateTime:
			number = DateConverter.asia((DateTime)value, book.BookModel().xga());
			return number == 0.0;
		default:
			return ErrorValue2.Value;
		}
	}

	internal static object PowerOf(Workbook3 book, object left, object right)
	{
		left = CellValueHelpers.FormatCellText(left, book.BookModel().xga());
		if (left is ErrorValue2)
		{
			return left;
		}
		right = CellValueHelpers.FormatCellText(right, book.BookModel().xga());
		if (right is ErrorValue2)
		{
			return right;
		}
		double a = (double)left;
		double b = (double)right;
		// A zero base with a negative exponent is division by zero, and 0^0 is a number error.
		if (Math.Abs(a) < double.Epsilon)
		{
			if ((double)right < 0.0)
			{
				return ErrorValue2.DivideByZero;
			}
			if (Math.Abs(b) < double.Epsilon)
			{
				return ErrorValue2.Number;
			}
		}
		double result;
		if (a < 0.0)
		{
			if (Math.Abs(b) < double.Epsilon)
			{
				return 1.0;
			}
			// A fractional exponent on a negative base is treated as a root. With 0.5, 1/b is 2,
			// an even root, giving an error. Otherwise the result is -(|a|^b), e.g. (-8)^b =
			// -(8^b).
			if (Math.Abs(b) < 1.0)
			{
				double root = 1.0 / b;
				if (root % 2.0 == 0.0)
				{
					return ErrorValue2.Number;
				}
				result = -Math.Pow(-a, b);
				if (double.IsNaN(result))
				{
					return ErrorValue2.Number;
				}
				return result;
			}
		}
		// Remaining cases, including negative bases with fractional exponents of at least 1, rely
		// on Math.Pow; NaN becomes a number error.
		result = Math.Pow((double)left, (double)right);
		if (double.IsNaN(result))
		{
			return ErrorValue2.Number;
		}
		return result;
	}

	/// <summary>
	/// Truncates toward zero at the given decimal places: 1.239 with 2 becomes 123.9, floor 123,
	/// then 1.23; -1.239 gives ceiling -123 and -1.23.
	/// </summary>
	internal static object RoundSignificant(object value, object digits, Workbook3 book)
	{
		value = CellValueHelpers.FormatCellText(value, book.BookModel().xga());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		digits = CellValueHelpers.FormatCellText(digits, book.BookModel().xga());
		if (!(digits is double))
		{
			return digits;
		}
		int places = (int)ValueConverter2.ToDouble(digits);
		if (places < -308)
		{
			return ErrorValue2.Number;
		}
		double scale = Math.Pow(10.0, places);
		number *= scale;
		if (number < 2147483647.0 && number > -2147483648.0)
		{
			// Counting the integer part's characters, including any minus sign, sets how many
			// decimals to keep so that noise past about 15 digits is rounded off before
			// truncating.
			int length = ((int)number).ToString().Length;
			if (length < 15)
			{
				number = Math.Round(number, 15 - length);
			}
		}
		if (number > 0.0)
		{
			return Math.Floor(number) / scale;
		}
		return Math.Ceiling(number) / scale;
	}

	/// <summary>
	/// Digits are truncated to int, then RoundDecimal rounds half away from zero.
	/// </summary>
	internal static object RoundToDigits(object value, object digits, Workbook3 book)
	{
		value = CellValueHelpers.FormatCellText(value, book.BookModel().xga());
		if (!(value is double))
		{
			return value;
		}
		digits = CellValueHelpers.FormatCellText(digits, book.BookModel().xga());
		if (!(digits is double))
		{
			return digits;
		}
		int places = (int)ValueConverter2.ToDouble(digits);
		return RoundDecimal((double)value, places);
	}

	/// <summary>
	/// Same steps as RoundSignificant, but it rounds away from zero: 1.231 with 2 becomes 123.1,
	/// ceiling 124, then 1.24; negatives use floor.
	/// </summary>
	internal static object RoundWithContext(object value, object digits, Workbook3 book)
	{
		value = CellValueHelpers.FormatCellText(value, book.BookModel().xga());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		digits = CellValueHelpers.FormatCellText(digits, book.BookModel().xga());
		if (!(digits is double))
		{
			return digits;
		}
		int places = (int)ValueConverter2.ToDouble(digits);
		if (places < -308)
		{
			return ErrorValue2.Number;
		}
		double scale = Math.Pow(10.0, places);
		number *= scale;
		if (number < 2147483647.0 && number > -2147483648.0)
		{
			int length = ((int)number).ToString().Length;
			if (length < 15)
			{
				number = Math.Round(number, 15 - length);
			}
		}
		if (number > 0.0)
		{
			return Math.Ceiling(number) / scale;
		}
		return Math.Floor(number) / scale;
	}
}
