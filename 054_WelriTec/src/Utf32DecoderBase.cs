/*
 * Base for a Decoder that turns 4-byte groups into chars. Leftover bytes of an incomplete group
 * are carried across GetChars calls in pendingBytes and pendingCount. Subclasses supply
 * DecodeBlock for the actual conversion.
 */
using System.Text;

internal abstract class Utf32DecoderBase : Decoder
{
	internal byte[] pendingBytes = new byte[4];

	internal int pendingCount;

	protected Utf32DecoderBase()
	{
	}

	internal abstract int DecodeBlock(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex);

	/// <summary>
	/// Counts one char per complete 4-byte group, including pending bytes. For example, 3 pending
	/// bytes plus 6 new bytes give 9 / 4 = 2.
	/// </summary>
	public override int GetCharCount(byte[] bytes, int index, int count)
	{
		return (count + pendingCount) / 4;
	}

	public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
	{
		int num = pendingCount;
		if (pendingCount > 0)
		{
			while (num < 4)
			{
				pendingBytes[num] = bytes[byteIndex];
				byteIndex++;
				byteCount--;
				num++;
			}
			num = 1;
			DecodeBlock(pendingBytes, 0, 4, chars, charIndex);
			charIndex++;
		}
		else
		{
			num = 0;
		}
		num += DecodeBlock(bytes, byteIndex, byteCount, chars, charIndex);
		// num3 is the number of trailing bytes that do not fill a group, and they are saved for
		// the next call. For example, with nothing pending and 6 input bytes, num3 is 2 and the
		// last 2 bytes are kept.
		int num3 = (pendingCount + byteCount) % 4;
		byteCount += byteIndex;
		byteIndex = byteCount - num3;
		pendingCount = 0;
		if (byteIndex >= 0)
		{
			while (byteIndex < byteCount)
			{
				pendingBytes[pendingCount] = bytes[byteIndex];
				pendingCount++;
				byteIndex++;
			}
		}
		return num;
	}

	internal static char ToSurrogateChar(uint scalar)
	{
		byte b = (byte)(55232u + (scalar >> 10));
		byte b2 = (byte)(0xDC00u | (scalar & 0x3FFu));
		return (char)((int)b2 << 8 | b);
	}
}
