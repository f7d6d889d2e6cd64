/*
 * Provides static array utilities: element-by-element equality tests, binary search over a slice
 * of a sorted array, hex and text formatting, throwing assertions, and small copy, fill and
 * null-or-empty checks. Every method is self-contained and works only on its arguments; the single
 * shared value is the zero-length EmptyBytes array. The formatting and assertion methods take
 * their format and separator text from PdfNamedAction.DecodeString. Each binary search returns
 * either the index of a match or the bitwise complement of the position where the value would be
 * inserted.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Diagnostics;

/// <summary>
/// The debugger steps over these methods instead of into them.
/// </summary>
[DebuggerStepThrough]
internal class ArraySearchHelper
{
    public static readonly byte[] EmptyBytes = new byte[0];

    /// <summary>
    /// The private constructor stops callers from creating instances, so the class is used only
    /// through its static members.
    /// </summary>
    private ArraySearchHelper()
    {
    }

    /// <summary>
    /// Lengths are compared first so the loop never indexes past the shorter array. A null argument
    /// throws on the Length access.
    /// </summary>
    public static bool CharArraysEqual(char[] first, char[] second)
    {
        int index = 0;
        if (first.Length != second.Length)
        {
            return false;
        }
        for (index = 0; index < first.Length; index++)
        {
            if (first[index] != second[index])
            {
                return false;
            }
        }
        return true;
    }

    public static bool ByteArraysEqual(byte[] first, byte[] second)
    {
        int index = 0;
        if (first.Length != second.Length)
        {
            return false;
        }
        for (index = 0; index < first.Length; index++)
        {
            if (first[index] != second[index])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Unlike the other equality methods, this one accepts nulls. The same reference, including two
    /// nulls, is equal, and exactly one null is unequal.
    /// </summary>
    public static bool IntArraysEqual(int[] first, int[] second)
    {
        int index = 0;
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
        for (index = 0; index < first.Length; index++)
        {
            if (first[index] != second[index])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Comparison uses float !=, so a NaN element never matches, even itself, while 0.0f and -0.0f
    /// match.
    /// </summary>
    public static bool FloatArraysEqual(float[] first, float[] second)
    {
        int index = 0;
        if (first.Length != second.Length)
        {
            return false;
        }
        for (index = 0; index < first.Length; index++)
        {
            if (first[index] != second[index])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A null array yields the decoded text rather than an exception; otherwise the whole array is
    /// formatted.
    /// </summary>
    public static string ToHexString(byte[] data)
    {
        int key = 18;
        if (data != null)
        {
            return ToHexStringRange(data, 0, data.Length);
        }
        return PdfNamedAction.DecodeString("", key);
    }

    /// <summary>
    /// One decoded format string is applied to each byte in turn until count runs out. Count zero
    /// or less gives an empty string, and offset plus count past the end throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string ToHexStringRange(byte[] data, int offset, int count)
    {
        int key = 13;
        if (data == null)
        {
            return PdfNamedAction.DecodeString("", key);
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        while (count > 0)
        {
            stringBuilder.AppendFormat(PdfNamedAction.DecodeString("", key), data[offset]);
            offset++;
            count--;
        }
        return stringBuilder.ToString();
    }

    public static string FloatsToString(float[] values)
    {
        int key = 19;
        // The capacity is a guess of ten characters per value; the builder still grows if the text
        // is longer.
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(values.Length * 10);
        stringBuilder.Append(PdfNamedAction.DecodeString("", key));
        // The flag suppresses the separator before the first value, so separators only fall
        // between values.
        bool flag = true;
        float[] array = values;
        foreach (float f in array)
        {
            if (flag)
            {
                flag = false;
            }
            else
            {
                stringBuilder.Append(PdfNamedAction.DecodeString("", key));
            }
            stringBuilder.Append(f);
        }
        stringBuilder.Append(PdfNamedAction.DecodeString("", key));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Searches array[start] to array[start + count - 1], which must be sorted ascending. For {1,
    /// 3, 5} with value 4: mid 1 holds 3 &lt; 4, so low becomes 2; mid 2 holds 5, so high becomes
    /// 1. The loop ends and returns ~2 = -3, and the caller recovers insertion point 2 with
    /// ~result.
    /// </summary>
    public static int BinarySearchDouble(double[] array, int start, int count, double value)
    {
        int low = start;
        int high = start + count - 1;
        while (low <= high)
        {
            int mid = (low + high) >> 1;
            double current = array[mid];
            if (current < value)
            {
                low = mid + 1;
            }
            else
            {
                // Equality is tested only after less-than fails, so each step needs at most two
                // comparisons.
                if (current == value)
                {
                    return mid;
                }
                high = mid - 1;
            }
        }
        // A miss returns ~low, which is always negative, so it can't be confused with a found
        // index.
        return ~low;
    }

    /// <summary>
    /// Same algorithm and return convention as BinarySearchDouble.
    /// </summary>
    public static int BinarySearchInt(int[] array, int start, int count, int value)
    {
        int low = start;
        int high = start + count - 1;
        while (low <= high)
        {
            int mid = (low + high) >> 1;
            int current = array[mid];
            if (current < value)
            {
                low = mid + 1;
            }
            else
            {
                if (current == value)
                {
                    return mid;
                }
                high = mid - 1;
            }
        }
        return ~low;
    }

    /// <summary>
    /// Same algorithm as BinarySearchDouble; bytes compare as unsigned values 0 to 255.
    /// </summary>
    public static int BinarySearchByte(byte[] array, int start, int count, byte value)
    {
        int low = start;
        int high = start + count - 1;
        while (low <= high)
        {
            int mid = (low + high) >> 1;
            byte b = array[mid];
            if (b < value)
            {
                low = mid + 1;
            }
            else
            {
                if (b == value)
                {
                    return mid;
                }
                high = mid - 1;
            }
        }
        return ~low;
    }

    /// <summary>
    /// Same algorithm as BinarySearchDouble, with the same float comparison rules as
    /// FloatArraysEqual.
    /// </summary>
    public static int BinarySearchFloat(float[] array, int start, int count, float value)
    {
        int low = start;
        int high = start + count - 1;
        while (low <= high)
        {
            int mid = (low + high) >> 1;
            float current = array[mid];
            if (current < value)
            {
                low = mid + 1;
            }
            else
            {
                if (current == value)
                {
                    return mid;
                }
                high = mid - 1;
            }
        }
        return ~low;
    }

    /// <summary>
    /// Writes value into count slots from offset; count zero or less writes nothing.
    /// </summary>
    public static void FillBytes(byte[] array, byte value, int offset, int count)
    {
        for (int i = 0; i < count; i++)
        {
            array[i + offset] = value;
        }
    }

    /// <summary>
    /// Lengths are not checked, so both arrays need at least count elements or indexing throws.
    /// </summary>
    public static bool BytePrefixEquals(byte[] first, byte[] second, int count)
    {
        for (int i = 0; i < count; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The first differing index is reported with both values. A length mismatch is reported only
    /// when the common prefix matched.
    /// </summary>
    public static void AssertCharArraysEqual(char[] expected, char[] actual)
    {
        int length = Math.Min(expected.Length, actual.Length);
        for (int i = 0; i < length; i++)
        {
            if (expected[i] != actual[i])
            {
                throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 11), i, expected[i], actual[i]));
            }
        }
        if (expected.Length != actual.Length)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 11), expected.Length, actual.Length));
        }
    }

    public static void AssertByteArraysEqual(byte[] expected, byte[] actual)
    {
        int length = Math.Min(expected.Length, actual.Length);
        for (int i = 0; i < length; i++)
        {
            if (expected[i] != actual[i])
            {
                throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 14), i, expected[i], actual[i]));
            }
        }
        if (expected.Length != actual.Length)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 14), expected.Length, actual.Length));
        }
    }

    public static void AssertShortArraysEqual(short[] expected, short[] actual)
    {
        int length = Math.Min(expected.Length, actual.Length);
        for (int i = 0; i < length; i++)
        {
            if (expected[i] != actual[i])
            {
                throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 1), i, expected[i], actual[i]));
            }
        }
        if (expected.Length != actual.Length)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 1), expected.Length, actual.Length));
        }
    }

    /// <summary>
    /// An element fails when expected minus actual exceeds tolerance. For expected 1.0, actual 0.5
    /// and tolerance 0.25, the difference 0.5 &gt; 0.25 throws.
    /// </summary>
    public static void AssertFloatArraysWithinTolerance(float[] expected, float[] actual, float tolerance)
    {
        int length = Math.Min(expected.Length, actual.Length);
        for (int i = 0; i < length; i++)
        {
            if (expected[i] - actual[i] > tolerance)
            {
                throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 19), new object[]
                {
                        i,
                        expected[i],
                        actual[i],
                        tolerance
                }));
            }
        }
        if (expected.Length != actual.Length)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 19), expected.Length, actual.Length));
        }
    }

    public static void AssertByteArraysSameLength(byte[] expected, byte[] actual)
    {
        if (expected.Length != actual.Length)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 9), expected.Length, actual.Length));
        }
    }

    /// <summary>
    /// The result always has the requested length. For a source of 3 bytes and length 5, three
    /// bytes are copied and the last two stay zero. A shorter length truncates, and a negative
    /// length throws when the array is created.
    /// </summary>
    public static byte[] CopyBytes(byte[] source, int length)
    {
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
            // Each element is unboxed as int, so a boxed long or any other type throws
            // InvalidCastException, and a null element throws NullReferenceException.
            array[i] = (int)list[i];
        }
        return array;
    }

    /// <summary>
    /// Null and zero length both report false.
    /// </summary>
    public static bool HasBytes(byte[] data)
    {
        if (data != null)
        {
            return data.Length > 0;
        }
        return false;
    }

    public static bool HasStrings(string[] values)
    {
        if (values != null)
        {
            return values.Length > 0;
        }
        return false;
    }

    /// <summary>
    /// Null or empty input returns an empty string; otherwise the values are concatenated with no
    /// separator, and null elements add nothing.
    /// </summary>
    public static string JoinStrings(string[] values)
    {
        if (!HasStrings(values))
        {
            return "";
        }
        return string.Join("", values);
    }
}
