/*
 * Static helpers for primitive arrays: element-wise equality tests, hex and bracketed text
 * formatting, binary search over a sorted sub-range, fill, resize, ArrayList conversion, and
 * checks that throw InvalidOperationException on the first differing element or on a length
 * mismatch. The methods are independent and share no state apart from the EmptyBytes instance;
 * BytesToHex delegates to FormatBytes and JoinStrings relies on HasStrings. Most methods read
 * their array arguments without a null test, so passing null to them throws.
 */
using System;
using System.Collections;
using System.Text;

[System.Diagnostics.DebuggerStepThrough]
internal class ByteArrayUtil
{
    /// <summary>
    /// Shared zero-length array built once by the static constructor, so callers can hand out an
    /// empty result without allocating; having no elements, its contents can never change.
    /// </summary>
    public static readonly byte[] EmptyBytes;
    static ByteArrayUtil()
    {
        EmptyBytes = new byte[0];
    }
    /// <summary>
    /// Private so the class cannot be instantiated; every member is static.
    /// </summary>
    private ByteArrayUtil()
    {
    }
    /// <summary>
    /// Lengths are compared first, then elements in order, returning false at the first mismatch;
    /// two empty arrays are equal.
    /// </summary>
    public static bool CharsEqual(char[] left, char[] right)
    {
        if (left.Length != right.Length)
        {
            return false;
        }
        for (int i = 0; i < left.Length; i++)
        {
            if (left[i] != right[i])
            {
                return false;
            }
        }
        return true;
    }

    public static bool BytesEqual(byte[] left, byte[] right)
    {
        if (left.Length != right.Length)
        {
            return false;
        }
        for (int i = 0; i < left.Length; i++)
        {
            if (left[i] != right[i])
            {
                return false;
            }
        }
        return true;
    }

    public static bool IntsEqual(int[] left, int[] right)
    {
        // Reference equality short-circuits, so two nulls or the same array are equal, and exactly
        // one null returns false instead of throwing.
        if (left == right)
        {
            return true;
        }
        if ((left == null) || (right == null))
        {
            return false;
        }
        if (left.Length != right.Length)
        {
            return false;
        }
        for (int i = 0; i < left.Length; i++)
        {
            if (left[i] != right[i])
            {
                return false;
            }
        }
        return true;
    }

    public static bool FloatsEqual(float[] left, float[] right)
    {
        if (left.Length != right.Length)
        {
            return false;
        }
        for (int i = 0; i < left.Length; i++)
        {
            // Uses plain != on floats, so an element that is NaN never matches, even against NaN.
            if (left[i] != right[i])
            {
                return false;
            }
        }
        return true;
    }

    public static string BytesToHex(byte[] data)
    {
        if (data == null)
        {
            // Returns the literal text "null" rather than a null reference, so the result can go
            // straight into a message.
            return "null";
        }
        return FormatBytes(data, 0, data.Length);
    }

    public static string FormatBytes(byte[] data, int offset, int count)
    {
        if (data == null)
        {
            return "null";
        }
        StringBuilder builder = new StringBuilder();
        while (count > 0)
        {
            // Each byte becomes uppercase hex without zero padding plus a trailing space, e.g.
            // bytes 0x0A, 0xFF give "A FF "; a count of zero or less gives an empty string.
            builder.AppendFormat("{0:X} ", data[offset]);
            offset++;
            count--;
        }
        return builder.ToString();
    }

    public static string FormatFloats(float[] values)
    {
        StringBuilder builder = new StringBuilder(values.Length * 10);
        builder.Append("[");
        bool flag = true;
        foreach (float value in values)
        {
            if (!flag)
            {
                builder.Append(" ");
            }
            else
            {
                flag = false;
            }
            // StringBuilder.Append(float) formats with the current culture, e.g. {1.5, 2} gives
            // "[1.5 2]" where the decimal separator is a dot.
            builder.Append(value);
        }
        builder.Append("]");
        return builder.ToString();
    }

    public static int BinarySearchInts(int[] values, int start, int count, int value)
    {
        int middle;
        int low = start;
        // high is the inclusive last index; with count 0 it falls below low, the loop is skipped
        // and ~start is returned.
        int high = (start + count) - 1;
        while (low <= high)
        {
            middle = (low + high) >> 1;
            int current = values[middle];
            if (current < value)
            {
                low = middle + 1;
                continue;
            }
            if (current > value)
            {
                high = middle - 1;
                continue;
            }
            return middle;
        }
        // Not found yields the bitwise complement of the insertion point: searching 5 in {1,3,7}
        // goes low=2 after middle 1, then high=1 after middle 2, returning ~2 = -3, and the caller
        // recovers index 2 with ~result. With duplicates any matching index may be returned.
        return ~low;
    }

    public static int BinarySearchBytes(byte[] values, int start, int count, byte value)
    {
        int middle;
        int low = start;
        int high = (start + count) - 1;
        while (low <= high)
        {
            middle = (low + high) >> 1;
            byte current = values[middle];
            if (current < value)
            {
                low = middle + 1;
                continue;
            }
            if (current > value)
            {
                high = middle - 1;
                continue;
            }
            return middle;
        }
        return ~low;
    }

    public static int BinarySearchFloats(float[] values, int start, int count, float value)
    {
        int middle;
        int low = start;
        int high = (start + count) - 1;
        while (low <= high)
        {
            middle = (low + high) >> 1;
            float current = values[middle];
            if (current < value)
            {
                low = middle + 1;
                continue;
            }
            if (current > value)
            {
                high = middle - 1;
                continue;
            }
            return middle;
        }
        return ~low;
    }

    public static void FillBytes(byte[] data, byte value, int offset, int count)
    {
        // Writes data[offset] through data[offset + count - 1]; if that runs past the end, the
        // IndexOutOfRangeException leaves earlier positions already overwritten.
        for (int i = 0; i < count; i++)
        {
            data[i + offset] = value;
        }
    }

    public static bool BytesEqualPrefix(byte[] left, byte[] right, int count)
    {
        // Only the first count elements are compared, so both arrays need at least count elements.
        for (int i = 0; i < count; i++)
        {
            if (left[i] != right[i])
            {
                return false;
            }
        }
        return true;
    }

    public static void ThrowIfCharsDiffer(char[] left, char[] right)
    {
        // The shared prefix is checked before the lengths, so a content difference is reported
        // ahead of a length difference.
        int length = Math.Min(left.Length, right.Length);
        for (int i = 0; i < length; i++)
        {
            if (left[i] != right[i])
            {
                throw new InvalidOperationException(string.Format("数组的长度不相同({0},{1})", i, left[i], right[i]));
            }
        }
        if (left.Length != right.Length)
        {
            throw new InvalidOperationException(string.Format("数组的长度不相同({0},{1})", left.Length, right.Length));
        }
    }

    public static void ThrowIfBytesDiffer(byte[] left, byte[] right)
    {
        int length = Math.Min(left.Length, right.Length);
        for (int i = 0; i < length; i++)
        {
            if (left[i] != right[i])
            {
                throw new InvalidOperationException(string.Format("数组的长度不相同({0},{1})", i, left[i], right[i]));
            }
        }
        if (left.Length != right.Length)
        {
            throw new InvalidOperationException(string.Format("数组的长度不相同({0},{1})", left.Length, right.Length));
        }
    }

    public static void ThrowIfShortsDiffer(short[] left, short[] right)
    {
        int length = Math.Min(left.Length, right.Length);
        for (int i = 0; i < length; i++)
        {
            if (left[i] != right[i])
            {
                throw new InvalidOperationException(string.Format("数组的长度不相同({0},{1})", i, left[i], right[i]));
            }
        }
        if (left.Length != right.Length)
        {
            throw new InvalidOperationException(string.Format("数组的长度不相同({0},{1})", left.Length, right.Length));
        }
    }

    public static void ThrowIfFloatsDiffer(float[] left, float[] right, float tolerance)
    {
        int length = Math.Min(left.Length, right.Length);
        for (int i = 0; i < length; i++)
        {
            // Throws only when left[i] exceeds right[i] by more than tolerance.
            if ((left[i] - right[i]) > tolerance)
            {
                throw new InvalidOperationException(string.Format("Element {0} differ more than {1}: {2} {3}", new object[] { i, left[i], right[i], tolerance }));
            }
        }
        if (left.Length != right.Length)
        {
            throw new InvalidOperationException(string.Format("数组的长度不相同({0},{1})", left.Length, right.Length));
        }
    }

    public static void ThrowIfBytesLengthDiffers(byte[] left, byte[] right)
    {
        if (left.Length != right.Length)
        {
            throw new InvalidOperationException(string.Format("数组的长度不同({0},{1})", left.Length, right.Length));
        }
    }

    public static byte[] ResizeBytes(byte[] data, int length)
    {
        // The new array has the requested length and receives min(length, data.Length) bytes, e.g.
        // 3 bytes resized to 5 gain two zero bytes, and resized to 2 lose the last byte.
        byte[] buffer = new byte[length];
        if (length > data.Length)
        {
            length = data.Length;
        }
        Array.Copy(data, buffer, length);
        return buffer;
    }

    public static int[] ToIntArray(ArrayList list)
    {
        int[] numArray = new int[list.Count];
        for (int i = 0; i < numArray.Length; i++)
        {
            // The unboxing cast requires every element to be a boxed int; any other type throws
            // InvalidCastException.
            numArray[i] = (int)list[i];
        }
        return numArray;
    }

    public static bool HasBytes(byte[] data)
    {
        return ((data != null) && (data.Length > 0));
    }

    public static bool HasStrings(string[] values)
    {
        return ((values != null) && (values.Length > 0));
    }

    public static string JoinStrings(string[] values)
    {
        if (!HasStrings(values))
        {
            // Null or empty input gives an empty string; otherwise the elements are concatenated
            // with no separator.
            return "";
        }
        return string.Join("", values);
    }
}
