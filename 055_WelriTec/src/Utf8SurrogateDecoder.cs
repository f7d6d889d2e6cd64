/*
 * A Decoder base that passes bytes to a subclass's DecodeBytes in four-byte groups and keeps up to
 * four leftover bytes between calls.
 */
using System.Text;

internal abstract class Utf8SurrogateDecoder : Decoder
{
    internal byte[] pendingBytes = new byte[4];
    internal int pendingByteCount;
    internal abstract int DecodeBytes(byte[] bytes, int index, int count, char[] chars, int charIndex);
    public override int GetCharCount(byte[] bytes, int index, int count)
    {
        // For example, 2 pending bytes plus 7 new ones gives 9 / 4 = 2.
        return (count + pendingByteCount) / 4;
    }
    public override int GetChars(byte[] bytes, int index, int bytecount, char[] chars, int charIndex)
    {
        int result = pendingByteCount;
        if (pendingByteCount > 0)
        {
            // Tops up the pending group from the start of the new input, then decodes it as
            // exactly one char.
            while (result < 4)
            {
                pendingBytes[result] = bytes[index];
                index++;
                bytecount--;
                result++;
            }
            result = 1;
            DecodeBytes(pendingBytes, 0, 4, chars, charIndex);
            charIndex++;
            pendingByteCount = 0;
        }
        else
        {
            result = 0;
        }
        result = DecodeBytes(bytes, index, bytecount, chars, charIndex) + result;
        // pendingByteCount is zero at this point, so with 2 pending and 7 new bytes, 5 remain and
        // 5 % 4 = 1. The last byte, at index 6, is kept for the next call.
        int num2 = (pendingByteCount + bytecount) % 4;
        bytecount += index;
        index = bytecount - num2;
        pendingByteCount = 0;
        if (index >= 0)
        {
            while (index < bytecount)
            {
                pendingBytes[pendingByteCount] = bytes[index];
                pendingByteCount++;
                index++;
            }
        }
        return result;
    }
    internal static char ToSurrogateUnit(uint point)
    {
        byte highSurrogate;
        byte lowSurrogate;
        highSurrogate = (byte)(55232 + (point >> 10));
        lowSurrogate = (byte)(0xDC00 + (point & 0x3FF));
        return (char)((uint)(lowSurrogate << 8) | highSurrogate);
    }
}
