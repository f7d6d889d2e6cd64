/*
 * Supplies an exception type for malformed binary document data and static byte helpers. The
 * unsigned right shifts cast through uint/ulong so that zeros, not copies of the sign bit, fill
 * the high bits.
 */
using System;

internal class BinaryDocException : Exception
{
    public BinaryDocException() {}
    public BinaryDocException(string message) : base(message) {}
}
internal class ByteConversionHelper
{
    public static int UnsignedShiftRight(int value, int shift)
    {
        return (int)((uint)value >> shift);
    }
    public static long UnsignedShiftRight(long value, int shift)
    {
        return (long)((ulong)value >> shift);
    }
    /// <summary>
    /// Reads into a char array the size of buffer, then keeps each char's low 8 bits in buffer.
    /// Returns -1 at end of input and 0 for an empty buffer.
    /// </summary>
    public static int ReadIntoBytes(System.IO.TextReader source, byte[] buffer, int offset, int count)
    {
        if (buffer.Length == 0) return 0;
        char[] chars;
        int read, i;
        chars = new char[buffer.Length];
        read = source.Read(chars, offset, count);
        if (read == 0) return -1;
        for (i = offset; i < offset + read; i++)
            buffer[i] = (byte)chars[i];
        return read;
    }
    internal static byte[] GetUtf8Bytes(string text)
    {
        return System.Text.Encoding.UTF8.GetBytes(text);
    }
    internal static char[] GetUtf8Chars(byte[] bytes)
    {
        return System.Text.Encoding.UTF8.GetChars(bytes);
    }
}
