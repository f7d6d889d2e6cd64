/*
 * Supplies static helpers that mimic language primitives: identity conversions, a right shift that
 * fills with zeros for negative numbers, reads from a Stream or TextReader into a byte buffer, and
 * UTF-8 conversion. The methods are independent and share no state.
 */
using System.IO;
using System.Text;

internal class DataConversionHelpers
{
    public static long PassThroughLong(long value)
    {
        return value;
    }

    public static ulong PassThroughULong(ulong value)
    {
        return value;
    }

    public static float PassThroughFloat(float value)
    {
        return value;
    }

    public static double PassThroughDouble(double value)
    {
        return value;
    }

    public static int ArithmeticShiftRight(int value, int shift)
    {
        if (value >= 0)
        {
            return value >> shift;
        }
        // The added term puts back the bits that the signed shift filled with ones, giving the
        // unsigned shift. For value -8 and shift 1, -4 plus (2 << 30) = int.MinValue wraps to
        // 2147483644, the same as (uint)-8 >> 1. Shift 0 makes the term 0, because the count masks
        // to 31.
        return (value >> shift) + (2 << ~shift);
    }

    public static int ShiftRightInt32ByLong(int value, long shift)
    {
        return ArithmeticShiftRight(value, (int)shift);
    }

    public static long ArithmeticShiftRightLong(long value, int shift)
    {
        if (value >= 0L)
        {
            return value >> shift;
        }
        return (value >> shift) + (2L << ~shift);
    }

    public static long ShiftRightLongByLong(long value, long shift)
    {
        return ArithmeticShiftRightLong(value, (int)shift);
    }

    public static int ReadStreamIntoBuffer(Stream source, byte[] target, int start, int count)
    {
        if (target.Length == 0)
        {
            return 0;
        }
        // Reads into a scratch array of the target's size at the same start offset, then copies
        // only the bytes that were read; it returns -1 at end of input and 0 for an empty target.
        byte[] array = new byte[target.Length];
        int num = source.Read(array, start, count);
        if (num == 0)
        {
            return -1;
        }
        for (int i = start; i < start + num; i++)
        {
            target[i] = array[i];
        }
        return num;
    }

    public static int ReadTextIntoBuffer(TextReader source, byte[] target, int start, int count)
    {
        if (target.Length == 0)
        {
            return 0;
        }
        char[] array = new char[target.Length];
        int num = source.Read(array, start, count);
        if (num == 0)
        {
            return -1;
        }
        for (int i = start; i < start + num; i++)
        {
            // Each char keeps only its low 8 bits.
            target[i] = (byte)array[i];
        }
        return num;
    }

    public static byte[] Utf8Bytes(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    public static char[] Utf8Chars(byte[] data)
    {
        return Encoding.UTF8.GetChars(data);
    }
}
