/// <summary>
/// Static helpers for shifts that fill with zeros, for copying characters from a TextReader into
/// bytes, and for UTF-8 conversion.
/// </summary>
internal class ByteHelper {
    public static int UnsignedShiftRight(int value, int shift) {
        // Casting to uint makes >> shift in zeros, so UnsignedShiftRight(-1, 28) is 15.
        return (int)((uint)value >> shift);
    }

    public static long UnsignedShiftRight(long value, int shift) {
        return (long)((ulong)value >> shift);
    }

    public static int ReadIntoBytes(System.IO.TextReader reader, byte[] target, int offset, int count) {
        if (target.Length == 0) {
            return 0;
        }
        char[] chars = new char[target.Length];
        int read = reader.Read(chars, offset, count);
        // A read of zero characters is reported as -1.
        if (read == 0) {
            return -1;
        }
        for (int i = offset; i < offset + read; i++) {
            // Each char keeps only its low 8 bits.
            target[i] = (byte)chars[i];
        }
        return read;
    }

    internal static byte[] GetUtf8Bytes(string text) {
        return System.Text.Encoding.UTF8.GetBytes(text);
    }

    internal static char[] GetUtf8Chars(byte[] bytes) {
        return System.Text.Encoding.UTF8.GetChars(bytes);
    }
}
