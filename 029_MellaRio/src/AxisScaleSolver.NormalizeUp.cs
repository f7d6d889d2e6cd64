/*
 * Steps a number's magnitude one place along the 1-2-5 sequence, up or down, keeping its sign.
 * Each step reads the leading significant digit from the number's current-culture string form.
 * Fixed sets of PatternKind2 codes are tested by small switch predicates.
 */
using System;
using System.Globalization;

internal partial class AxisScaleSolver
{
	private static void NormalizeUp(ref double value)
	{
		// The string form uses the current culture, so the decimal separator must come from the
		// same culture for the digit scan to skip it.
		char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool isPositive = true;
		if (value < 0.0)
		{
			isPositive = false;
		}
		value = Math.Abs(value);
		int leadingDigit = 1;
		// Values above one start with their leading digit, and the minus sign is already gone.
		// Exactly 1.0 matches neither branch and keeps the default of 1.
		if (value > 1.0)
		{
			string text = value.ToString();
			leadingDigit = int.Parse(text[0].ToString());
		}
		else if (value == 0.0)
		{
			value = 0.0;
			return;
		}
		if (value < 1.0)
		{
			string text = value.ToString();
			// Skips leading zeros and the separator, so 0.05 yields the digit 5.
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '0' || text[i] == decimalSeparator)
				{
					continue;
				}
				leadingDigit = int.Parse(text[i].ToString());
				break;
			}
		}
		// Digits 1 and 5 double and any other digit multiplies by 2.5: 1 becomes 2, 2 becomes 5, 5
		// becomes 10, and 0.5 becomes 1.
		if (leadingDigit == 1 || leadingDigit == 5)
		{
			value = 2.0 * value;
		}
		else
		{
			value = value * 5.0 / 2.0;
		}
		if (!isPositive)
		{
			value = -value;
		}
	}

	/// <summary>
	/// Mirror of NormalizeUp, walking the same sequence downward with the same sign handling and
	/// zero shortcut.
	/// </summary>
	private static void NormalizeDown(ref double value)
	{
		char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool isPositive = true;
		if (value < 0.0)
		{
			isPositive = false;
		}
		value = Math.Abs(value);
		int leadingDigit = 1;
		if (value > 1.0)
		{
			string text = value.ToString();
			leadingDigit = int.Parse(text[0].ToString());
		}
		else if (value == 0.0)
		{
			value = 0.0;
			return;
		}
		if (value < 1.0)
		{
			string text = value.ToString();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '0' || text[i] == decimalSeparator)
				{
					continue;
				}
				leadingDigit = int.Parse(text[i].ToString());
				break;
			}
		}
		// 10 becomes 5, 5 becomes 2 via times 0.4, and 2 becomes 1.
		if (leadingDigit == 1 || leadingDigit == 2)
		{
			value = value / 2.0;
		}
		else
		{
			value = value * 2.0 / 5.0;
		}
		if (!isPositive)
		{
			value = -value;
		}
	}

	/// <summary>
	/// Each value here is one more than a value accepted by IsKeywordCode.
	/// </summary>
	internal static bool IsOperatorCode(PatternKind2 kind)
	{
		switch (kind)
		{
		case (PatternKind2)2:
		case (PatternKind2)5:
		case (PatternKind2)8:
		case (PatternKind2)11:
		case (PatternKind2)16:
		case (PatternKind2)20:
		case (PatternKind2)23:
		case (PatternKind2)26:
		case (PatternKind2)30:
		case (PatternKind2)33:
		case (PatternKind2)39:
		case (PatternKind2)42:
		case (PatternKind2)52:
		case (PatternKind2)55:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The set includes both codes IsNewlineCode accepts.
	/// </summary>
	internal static bool IsDigitOrNewlineCode(PatternKind2 kind)
	{
		switch (kind)
		{
		case (PatternKind2)12:
		case (PatternKind2)13:
		case (PatternKind2)60:
		case (PatternKind2)61:
		case (PatternKind2)62:
		case (PatternKind2)63:
		case (PatternKind2)64:
			return true;
		default:
			return false;
		}
	}

	private static bool IsKeywordCode(PatternKind2 kind)
	{
		switch (kind)
		{
		case (PatternKind2)1:
		case (PatternKind2)4:
		case (PatternKind2)7:
		case (PatternKind2)10:
		case (PatternKind2)15:
		case (PatternKind2)19:
		case (PatternKind2)22:
		case (PatternKind2)25:
		case (PatternKind2)29:
		case (PatternKind2)32:
		case (PatternKind2)38:
		case (PatternKind2)41:
		case (PatternKind2)51:
		case (PatternKind2)54:
			return true;
		default:
			return false;
		}
	}

	private static bool IsNewlineCode(PatternKind2 kind)
	{
		switch (kind)
		{
		case (PatternKind2)12:
		case (PatternKind2)13:
			return true;
		default:
			return false;
		}
	}

	private static bool IsTrailingMarker(PatternKind2 kind)
	{
		switch (kind)
		{
		case (PatternKind2)57:
		case (PatternKind2)58:
		case (PatternKind2)59:
			return true;
		default:
			return false;
		}
	}
}
