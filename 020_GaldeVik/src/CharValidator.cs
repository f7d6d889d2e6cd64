/// <summary>
/// Provides static character and string checks over ASCII ranges: digit and letter tests,
/// whole-string checks built on them, digit filtering, a check against a fixed set of allowed
/// symbols, and conversion of a number to fixed-width binary text. The whole-string checks send
/// null and empty input through IsNullOrEmpty and return false for it.
/// </summary>
internal class CharValidator
{
	internal const string Empty = "äëíóöúßçñÿáéàèÄËÍÓÖÚGÇÑÁÉÀ";

	internal static bool IsDigit(char c)
	{
		if (c < '0')
		{
			return false;
		}
		return c <= '9';
	}

	internal static bool IsAsciiLetter(char c)
	{
		if (c >= 'A' && c <= 'Z')
		{
			return true;
		}
		if (c < 'a')
		{
			return false;
		}
		return c <= 'z';
	}

	/// <summary>
	/// upperCase picks a single case range: true accepts only 'A' to 'Z', and false accepts only
	/// 'a' to 'z'. IsAsciiLetter, by contrast, accepts both.
	/// </summary>
	internal static bool IsAsciiLetterOrFlag(char c, bool upperCase)
	{
		if (upperCase)
		{
			if (c < 'A')
			{
				return false;
			}
			return c <= 'Z';
		}
		if (c < 'a')
		{
			return false;
		}
		return c <= 'z';
	}

	/// <summary>
	/// Keeps only '0' to '9', so "12-34a" becomes "1234". Null or empty input gives "", and an
	/// all-digit string is returned as the same instance without being rebuilt.
	/// </summary>
	internal static string RemoveInvalidChars(string value)
	{
		if (IsNullOrEmpty(value))
		{
			return "";
		}
		if (IsAllDigits(value))
		{
			return value;
		}
		string text = "";
		string text2 = value;
		for (int i = 0; i < text2.Length; i++)
		{
			char c = text2[i];
			if (IsDigit(c))
			{
				text += c;
			}
		}
		return text;
	}

	internal static string RemoveCharsExcept(string value, char[] chars)
	{
		if (IsNullOrEmpty(value))
		{
			return "";
		}
		if (IsAllDigits(value))
		{
			return value;
		}
		string text = "";
		string text2 = value;
		for (int i = 0; i < text2.Length; i++)
		{
			char c = text2[i];
			if (IsDigit(c))
			{
				text += c;
			}
		}
		return text;
	}

	internal static bool IsNullOrEmpty(string value)
	{
		if (value != null)
		{
			return value == "";
		}
		return true;
	}

	internal static bool IsAllDigits(string value)
	{
		if (IsNullOrEmpty(value))
		{
			return false;
		}
		for (int i = 0; i < value.Length; i++)
		{
			if (!IsDigit(value[i]))
			{
				return false;
			}
		}
		return true;
	}

	internal static bool IsAllLetters(string value)
	{
		if (IsNullOrEmpty(value))
		{
			return false;
		}
		for (int i = 0; i < value.Length; i++)
		{
			if (!IsAsciiLetter(value[i]))
			{
				return false;
			}
		}
		return true;
	}

	internal static bool IsAllLettersOrFlag(string value, bool upperCase)
	{
		if (IsNullOrEmpty(value))
		{
			return false;
		}
		for (int i = 0; i < value.Length; i++)
		{
			if (!IsAsciiLetterOrFlag(value[i], upperCase))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Accepts only digits, uppercase letters, space and the symbols $ % * + - . / :, so any
	/// lowercase letter fails. An empty string passes because the loop never runs.
	/// </summary>
	internal static bool IsSafeToken(string value)
	{
		string text = value;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c >= '0' && c <= '9')
			{
				continue;
			}
			if (c >= 'A' && c <= 'Z')
			{
				continue;
			}
			switch (c)
			{
			case ' ':
			case '$':
			case '%':
			case '*':
			case '+':
			case '-':
			case '.':
			case '/':
			case ':':
				continue;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fills the array from the last index backwards with the low bit of value, shifting value
	/// right after each step. For example, value 5 with length 4 gives the characters 0101. Bits
	/// beyond length are dropped, so 5 with length 2 gives 01.
	/// </summary>
	internal static char[] ToBinaryDigits(long value, int length)
	{
		char[] array = new char[length];
		while (length-- > 0)
		{
			array[length] = (char)(48L + (value & 1L));
			value >>= 1;
		}
		return array;
	}
}
