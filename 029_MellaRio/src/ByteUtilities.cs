/*
 * Static helpers for a zero-filling shift and for byte/text conversion; the UTF-8 pair wraps
 * Encoding.UTF8 directly.
 */
using System.IO;
using System.Text;

internal class ByteUtilities
{
    public static int UnsignedShiftRight(int value, int bits)
    {
        // Casting to uint makes the shift fill with zeros: -8 shifted by 1 gives 2147483644, not
        // -4.
        return (int)((uint)value >> bits);
    }

    public static int ReadTextIntoBytes(TextReader reader, byte[] buffer, int offset, int count)
    {
        int result;
        if (buffer.Length == 0)
        {
            result = 0;
        }
        else
        {
            char[] chars;
            chars = new char[buffer.Length];
            // Characters go to the same offset in a scratch array sized to buffer, then each is
            // cast to byte, keeping only its low 8 bits; a read of 0 characters is returned as -1.
            result = reader.Read(chars, offset, count);
            if (result == 0)
            {
                result = -1;
            }
            else
            {
                int i;
                for (i = offset; i < offset + result; i++)
                {
                    buffer[i] = (byte)chars[i];
                }
            }
        }
        return result;
    }

    internal static byte[] EncodeUtf8(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    internal static char[] DecodeUtf8(byte[] bytes)
    {
        return Encoding.UTF8.GetChars(bytes);
    }
}
