using System;
using System.Globalization;

internal partial class StringHelper
{
#if WELRITEC_STRINGHELPER2_CTOR_COPY // the private constructor again: built in StringHelper.cs
	private StringHelper()
	{
	}
#endif

	public static bool EqualsSubstring(string strA, int indexA, string strB, int indexB, int length)
	{
		return string.Compare(strA, indexA, strB, indexB, length) == 0;
	}

	public static bool EqualsIgnoreCase(string strA, string strB)
	{
		return string.Compare(strA, strB, true) == 0;
	}

	public static bool StartsWithPrefix(string strA, string strB)
	{
		return EqualsIgnoreCaseUpTo(strA, strB, int.MaxValue);
	}

	public static bool StartsWithIgnoreCase(string value, string prefix)
	{
		return EqualsIgnoreCaseUpTo(value, prefix, prefix.Length);
	}

	private static bool EqualsIgnoreCaseUpTo(string strA, string strB, int length)
	{
		if (object.ReferenceEquals(strA, strB))
		{
			return true;
		}
		if (strA == null || strB == null)
		{
			return false;
		}
		int lengthA = Math.Min(strA.Length, length);
		int lengthB = Math.Min(strB.Length, length);
		if (lengthA != lengthB)
		{
			return false;
		}
		for (int i = 0, j = 0; i < lengthA && j < lengthB; i++, j++)
		{
			int charA = strA[i];
			int charB = strB[j];
			if ((charA | charB) > 127)
			{
				if (charA != charB)
				{
					charA = char.ToUpper((char)charA, CultureInfo.InvariantCulture);
					charB = char.ToUpper((char)charB, CultureInfo.InvariantCulture);
					if (charA != charB)
					{
						charA = char.ToLower((char)charA, CultureInfo.InvariantCulture);
						charB = char.ToLower((char)charB, CultureInfo.InvariantCulture);
						if (charA != charB)
						{
							return false;
						}
					}
				}
			}
			else
			{
				if (charA >= 97 && charA <= 122)
				{
					charA ^= 32;
				}
				if (charB >= 97 && charB <= 122)
				{
					charB ^= 32;
				}
				if (charA != charB)
				{
					return false;
				}
			}
		}
		return true;
	}

	public static int CompareCulture(string strA, string strB)
	{
		CompareInfo compareInfo = CultureInfo.CurrentCulture.CompareInfo;
		return compareInfo.Compare(strA, strB, CompareOptions.StringSort);
	}

	public static string InsertAt(string text, string value, int index)
	{
		if (text == null)
		{
			throw new NullReferenceException();
		}
		if (value == null)
		{
			throw new NullReferenceException();
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		if (index <= text.Length)
		{
			return text.Insert(index, value);
		}
		throw new ArgumentOutOfRangeException();
	}

	public static string RemoveRange(string text, int startIndex, int count)
	{
		if (text == null)
		{
			throw new NullReferenceException();
		}
		if (startIndex < 0 || startIndex > text.Length)
		{
			throw new ArgumentOutOfRangeException();
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		if (startIndex + count > text.Length)
		{
			throw new ArgumentOutOfRangeException();
		}
		return text.Remove(startIndex, count);
	}
}
