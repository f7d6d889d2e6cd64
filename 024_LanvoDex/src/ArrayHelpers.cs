/*
 * Static helpers for element-by-element array comparison, binary search over a sorted range, byte
 * filling and resizing, and building strings from arrays. Each method is independent and keeps no
 * state; the only shared member is the read-only empty byte array set by the static constructor.
 * The message and format texts come from PdfNamedAction.b with an integer key. The Assert methods
 * compare elements up to the shorter length before comparing lengths, so a content mismatch is
 * reported ahead of a length mismatch.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;

using LanvoDex.Actions;

/// <summary>
/// The attribute makes the debugger step over these methods rather than into them.
/// </summary>
[DebuggerStepThrough]
internal class ArrayHelpers
{
    public static readonly byte[] EmptyBytes;

    /// <summary>
    /// The private constructor keeps the class from being instantiated; every member is static.
    /// </summary>
    private ArrayHelpers()
    {
    }

    public static bool AreCharArraysEqual(char[] first, char[] second)
	{
		if (first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Arrays of equal length are compared in order, and the method returns false at the first
	/// differing index.
	/// </summary>
	public static bool AreByteArraysEqualFast(byte[] first, byte[] second)
	{
		if (first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	public static bool AreIntArraysEqual(int[] first, int[] second)
	{
		// Reference equality comes first, so two null arguments or the same array passed twice
		// return true before any null or length check.
		if (first == second)
		{
			return true;
		}
		if (first == null)
		{
			return false;
		}
		if (second == null)
		{
			return false;
		}
		if (first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	public static bool AreFloatArraysEqual(float[] first, float[] second)
	{
		if (first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Length; i++)
		{
			// The != operator is true for NaN, so arrays holding NaN at the same index compare
			// unequal, while 0.0f and -0.0f compare equal.
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	public static string ToHexString(byte[] bytes)
	{
		string result;
		if (bytes == null)
		{
			result = PdfNamedAction.b("", 18);
		}
		else
		{
			result = ArrayHelpers.FormatBytes(bytes, 0, bytes.Length);
		}
		return result;
	}

	public static string FormatBytes(byte[] bytes, int offset, int count)
	{
		if (bytes == null)
		{
			return PdfNamedAction.b("", 14);
		}
		StringBuilder stringBuilder = new StringBuilder();
		// Count is decremented down to zero, so a count of zero or less appends nothing and
		// returns an empty string.
		while (count > 0)
		{
			stringBuilder.AppendFormat(PdfNamedAction.b("", 14), bytes[offset]);
			offset++;
			count--;
		}
		return stringBuilder.ToString();
	}

	public static string FormatFloats(float[] values)
	{
		// The capacity of ten characters per value only reserves space; the builder still grows as
		// needed.
		StringBuilder stringBuilder = new StringBuilder(values.Length * 10);
		stringBuilder.Append(PdfNamedAction.b("", 6));
		bool flag = true;
		float[] array = values;
		for (int i = 0; i < array.Length; i++)
		{
			float value = array[i];
			// The flag skips the separator before the first value, so separators go only between
			// values, plus the texts at the start and end.
			if (!flag)
			{
				stringBuilder.Append(PdfNamedAction.b("", 6));
			}
			else
			{
				flag = false;
			}
			// StringBuilder.Append(float) formats with the current culture.
			stringBuilder.Append(value);
		}
		stringBuilder.Append(PdfNamedAction.b("", 6));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The range from index to index+length-1 must be sorted ascending. The method returns the
	/// index of a matching element, which need not be the first if there are duplicates. Otherwise
	/// it returns the bitwise complement of the insertion point. For example, searching {1,3,5} for
	/// 4: mid 1 holds 3 &lt; 4, so i becomes 2; mid 2 holds 5 &gt; 4, so num becomes 1; the loop
	/// ends and returns ~2, which is -3.
	/// </summary>
	public static int BinarySearchDouble(double[] array, int index, int length, double value)
	{
		int i = index;
		int num = index + length - 1;
		while (i <= num)
		{
			// The + operator binds tighter than >>, so this is (i + num) / 2.
			int num2 = i + num >> 1;
			double num3 = array[num2];
			if (num3 < value)
			{
				i = num2 + 1;
			}
			else
			{
				if (num3 == value)
				{
					return num2;
				}
				num = num2 - 1;
			}
		}
		return ~i;
	}

	public static int BinarySearchInt(int[] array, int index, int length, int value)
	{
		int i = index;
		int num = index + length - 1;
		while (i <= num)
		{
			int num2 = i + num >> 1;
			int num3 = array[num2];
			if (num3 < value)
			{
				i = num2 + 1;
			}
			else
			{
				if (num3 == value)
				{
					return num2;
				}
				num = num2 - 1;
			}
		}
		return ~i;
	}

	public static int BinarySearchByte(byte[] array, int index, int length, byte value)
	{
		int i = index;
		int num = index + length - 1;
		while (i <= num)
		{
			int num2 = i + num >> 1;
			byte b = array[num2];
			if (b < value)
			{
				i = num2 + 1;
			}
			else
			{
				if (b == value)
				{
					return num2;
				}
				num = num2 - 1;
			}
		}
		return ~i;
	}

	public static int BinarySearchFloat(float[] array, int index, int length, float value)
	{
		int i = index;
		int num = index + length - 1;
		while (i <= num)
		{
			int num2 = i + num >> 1;
			float num3 = array[num2];
			if (num3 < value)
			{
				i = num2 + 1;
			}
			else
			{
				if (num3 == value)
				{
					return num2;
				}
				num = num2 - 1;
			}
		}
		return ~i;
	}

	public static void FillBytes(byte[] array, byte value, int offset, int count)
	{
		// Elements from offset through offset+count-1 are written, and a count of zero or less
		// writes nothing.
		for (int i = 0; i < count; i++)
		{
			array[i + offset] = value;
		}
	}

	public static bool ArePrefixEqual(byte[] first, byte[] second, int length)
	{
		// The lengths of the arrays are not checked, so a length greater than either array throws
		// IndexOutOfRangeException.
		for (int i = 0; i < length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

	public static void AssertCharArraysEqual(char[] expected, char[] actual)
	{
		int num = Math.Min(expected.Length, actual.Length);
		for (int i = 0; i < num; i++)
		{
			if (expected[i] != actual[i])
			{
				throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 1), i, expected[i], actual[i]));
			}
		}
		if (expected.Length != actual.Length)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 1), expected.Length, actual.Length));
		}
	}

	public static void AssertByteArraysEqual(byte[] expected, byte[] actual)
	{
		int num = Math.Min(expected.Length, actual.Length);
		for (int i = 0; i < num; i++)
		{
			if (expected[i] != actual[i])
			{
				throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 1), i, expected[i], actual[i]));
			}
		}
		if (expected.Length != actual.Length)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 1), expected.Length, actual.Length));
		}
	}

	public static void AssertShortArraysEqual(short[] expected, short[] actual)
	{
		int num = Math.Min(expected.Length, actual.Length);
		for (int i = 0; i < num; i++)
		{
			if (expected[i] != actual[i])
			{
				throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 0), i, expected[i], actual[i]));
			}
		}
		if (expected.Length != actual.Length)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 0), expected.Length, actual.Length));
		}
	}

	public static void AssertFloatArraysWithinTolerance(float[] expected, float[] actual, float tolerance)
	{
		int num = Math.Min(expected.Length, actual.Length);
		for (int i = 0; i < num; i++)
		{
			if (expected[i] - actual[i] > tolerance)
			{
				throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 18), new object[] { i, expected[i], actual[i], tolerance }));
			}
		}
		if (expected.Length != actual.Length)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 18), expected.Length, actual.Length));
		}
	}

	public static void AssertByteArraysEqualLength(byte[] expected, byte[] actual)
	{
		if (expected.Length != actual.Length)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 6), expected.Length, actual.Length));
		}
	}

	public static byte[] ResizeByteArray(byte[] source, int length)
	{
		// The new array keeps the requested length; if it is longer than source, the copied bytes
		// are followed by zeros. For example, a 5-byte source and length 8 copies 5 bytes and
		// leaves 3 zeros, while length 3 copies only the first 3.
		byte[] array = new byte[length];
		if (length > source.Length)
		{
			length = source.Length;
		}
		Array.Copy(source, array, length);
		return array;
	}

	public static int[] ToIntArray(ArrayList list)
	{
		int[] array = new int[list.Count];
		for (int i = 0; i < array.Length; i++)
		{
			// Unboxing throws InvalidCastException if an element is not a boxed int, and
			// NullReferenceException if it is null.
			array[i] = (int)list[i];
		}
		return array;
	}

	public static bool HasBytes(byte[] bytes)
	{
		bool result;
		if (bytes != null)
		{
			result = (bytes.Length > 0);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public static bool HasStrings(string[] values)
	{
		return values != null && values.Length > 0;
	}

	public static string JoinStrings(string[] values)
	{
		if (!ArrayHelpers.HasStrings(values))
		{
			return "";
		}
		// Joining with an empty separator joins the elements with nothing between them; null
		// elements add nothing.
		return string.Join("", values);
	}

	static ArrayHelpers()
	{
		EmptyBytes = new byte[0];
	}
}
