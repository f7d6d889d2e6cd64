/*
 * Small conversion helpers: identity overloads, right shifts that give the unsigned result for
 * negative values, stream and reader reads into a byte array that return -1 at end of data, and
 * UTF-8 wrappers.
 */
using System.IO;
using System.Text;

internal class ConversionHelpers
{
    public static long Passthrough(long value)
    {
        return value;
    }

    public static ulong Passthrough(ulong value)
    {
        return value;
    }

    public static float Passthrough(float value)
    {
        return value;
    }

    public static double Passthrough(double value)
    {
        return value;
    }

    /// <summary>
    /// For negative values, 2 &lt;&lt; ~bits (shift count masked to 31 - bits) adds 2^(32 - bits)
    /// under unchecked arithmetic; -8 with bits 1 gives -4 + 2^31, wrapping to 2147483644.
    /// </summary>
    public static int ArithmeticShift(int value, int bits)
    {
        if (value >= 0)
        {
            return value >> bits;
        }
        return (value >> bits) + (2 << ~bits);
    }

    public static int ArithmeticShift(int value, long bits)
    {
        return ArithmeticShift(value, (int)bits);
    }

    /// <summary>
    /// Same correction with the 64-bit mask, adding 2^(64 - bits).
    /// </summary>
    public static long ArithmeticShift(long value, int bits)
    {
        if (value >= 0L)
        {
            return value >> bits;
        }
        return (value >> bits) + (2L << ~bits);
    }

    public static long ArithmeticShift(long value, long bits)
    {
        return ArithmeticShift(value, (int)bits);
    }

    /// <summary>
    /// Returns 0 for an empty target and -1 when Read returns 0; otherwise copies only indexes
    /// start to start + read - 1.
    /// </summary>
    public static int ReadBytes(Stream source, byte[] target, int start, int count)
    {
        if (target.Length == 0)
        {
            return 0;
        }
        byte[] buffer = new byte[target.Length];
        int read = source.Read(buffer, start, count);
        if (read == 0)
        {
            return -1;
        }
        for (int index = start; index < start + read; index++)
        {
            target[index] = buffer[index];
        }
        return read;
    }

    public static int ReadChars(TextReader source, byte[] target, int start, int count)
    {
        if (target.Length == 0)
        {
            return 0;
        }
        char[] buffer = new char[target.Length];
        int read = source.Read(buffer, start, count);
        if (read == 0)
        {
            return -1;
        }
        for (int index = start; index < start + read; index++)
        {
            // The cast keeps only each char's low 8 bits.
            target[index] = (byte)buffer[index];
        }
        return read;
    }

    public static byte[] EncodeUtf8(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    public static char[] DecodeUtf8(byte[] data)
    {
        return Encoding.UTF8.GetChars(data);
    }
}
