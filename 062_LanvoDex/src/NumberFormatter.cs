/// <summary>
/// Formats an integer as page-number text: digits, upper or lower Roman numerals, or upper or lower
/// letter sequences (A to Z, then AA), with None or any other style giving an empty string. ToRoman
/// subtracts symbol values greedily through RepeatSymbol, which hands the remainder back by ref for
/// the next, smaller symbol. Letters come from GetLatinDigits, whose stack ToLatin pops highest
/// digit first into AppendLatinLetter, and the lowercase styles lower the uppercase result.
/// </summary>
internal class NumberStyleFormatter
{
	private const float LetterCount = 26f;

	/// <summary>
	/// Added to a letter value of 1 to 26 to reach the ASCII codes of 'A' to 'Z'.
	/// </summary>
	private const int LetterOffset = 64;

	public static string FormatNumber(int number, LanvoDex.PdfNumberStyle style)
	{
		return style switch
		{
			LanvoDex.PdfNumberStyle.None => string.Empty, 
			LanvoDex.PdfNumberStyle.Numeric => number.ToString(), 
			LanvoDex.PdfNumberStyle.UpperRoman => ToRoman(number), 
			LanvoDex.PdfNumberStyle.LowerRoman => ToRoman(number).ToLower(), 
			LanvoDex.PdfNumberStyle.UpperLatin => ToLatin(number), 
			LanvoDex.PdfNumberStyle.LowerLatin => ToLatin(number).ToLower(), 
			_ => string.Empty, 
		};
	}

	/// <summary>
	/// Subtractive pairs sit between their neighbours, so 1994 gives M, CM, XC, IV; zero or
	/// negative input matches no step and gives an empty string.
	/// </summary>
	private static string ToRoman(int number)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(RepeatSymbol(ref number, 1000, "M"));
		stringBuilder.Append(RepeatSymbol(ref number, 900, "CM"));
		stringBuilder.Append(RepeatSymbol(ref number, 500, "D"));
		stringBuilder.Append(RepeatSymbol(ref number, 400, "CD"));
		stringBuilder.Append(RepeatSymbol(ref number, 100, "C"));
		stringBuilder.Append(RepeatSymbol(ref number, 90, "XC"));
		stringBuilder.Append(RepeatSymbol(ref number, 50, "L"));
		stringBuilder.Append(RepeatSymbol(ref number, 40, "XL"));
		stringBuilder.Append(RepeatSymbol(ref number, 10, "X"));
		stringBuilder.Append(RepeatSymbol(ref number, 9, "IX"));
		stringBuilder.Append(RepeatSymbol(ref number, 5, "V"));
		stringBuilder.Append(RepeatSymbol(ref number, 4, "IV"));
		stringBuilder.Append(RepeatSymbol(ref number, 1, "I"));
		return stringBuilder.ToString();
	}

	private static string ToLatin(int number)
	{
		System.Collections.Generic.Stack<int> stack = GetLatinDigits(number);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		while (stack.Count > 0)
		{
			int value = stack.Pop();
			AppendLatinLetter(stringBuilder, value);
		}
		return stringBuilder.ToString();
	}

	private static string RepeatSymbol(ref int number, int step, string symbol)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		while (number >= step)
		{
			number -= step;
			stringBuilder.Append(symbol);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Digits run 1 to 26 rather than 0 to 25: a zero remainder becomes 26 and borrows one from the
	/// quotient, so 52 pushes 26 then 1 (AZ) and 27 pushes 1 then 1 (AA). Input of zero or less
	/// throws, so Latin styles cannot format 0.
	/// </summary>
	private static System.Collections.Generic.Stack<int> GetLatinDigits(float number)
	{
		System.Collections.Generic.Stack<int> stack = null;
		float num = 0f;
		if (0f >= number)
		{
			throw new System.ArgumentOutOfRangeException("number", "Value must be greater than zero.");
		}
		stack = new System.Collections.Generic.Stack<int>();
		while (number > 0f)
		{
			while ((int)number > 26)
			{
				num = number % 26f;
				if (0f == num)
				{
					number = number / 26f - 1f;
					num = 26f;
				}
				else
				{
					number /= 26f;
				}
				stack.Push((int)num);
			}
			stack.Push((int)number);
			number = 0f;
		}
		return stack;
	}

	private static void AppendLatinLetter(System.Text.StringBuilder builder, int letterValue)
	{
		if (builder == null)
		{
			throw new System.ArgumentNullException("represenation");
		}
		if (letterValue <= 0)
		{
			throw new System.ArgumentOutOfRangeException("alphaValue", "Value must be in the range 1 to 26.");
		}
		if (letterValue > 26)
		{
			throw new System.ArgumentOutOfRangeException("alphaValue", "Value must be in the range 1 to 26.");
		}
		// Value 1 gives 'A' (65) and 26 gives 'Z' (90); the range checks above keep the sum within
		// those letters.
		char value = (char)(64 + letterValue);
		builder.Append(value);
	}
}
