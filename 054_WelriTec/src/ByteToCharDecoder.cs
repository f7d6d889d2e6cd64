/*
 * Decodes bytes in groups of four, one char per group, and carries a partial group across calls in
 * scratchBuffer, with pendingCount as its length. GetChars first completes any pending group, then
 * hands the rest of the input to the subclass's DecodeCore, and finally saves the trailing bytes
 * for the next call.
 */
using System.Text;

internal abstract class ByteToCharDecoder : Decoder
{
	internal int pendingCount;

	internal byte[] scratchBuffer = new byte[4];

	public override int GetCharCount(byte[] bytes, int index, int count)
	{
		// Counts whole four-byte groups, pending bytes included, so 10 new bytes plus 2 pending
		// give 3 chars.
		return (count + pendingCount) / 4;
	}

	public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
	{
		int result = pendingCount;
		if (pendingCount > 0)
		{
			// Tops the scratch buffer up to four bytes from the front of this call's input, then
			// decodes it as one char ahead of the rest.
			while (result < 4)
			{
				scratchBuffer[result] = bytes[byteIndex];
				byteIndex++;
				byteCount--;
				result++;
			}
			result = 1;
			this.DecodeCore(scratchBuffer, 0, 4, chars, charIndex);
			charIndex++;
		}
		else
		{
			result = 0;
		}
		result = this.DecodeCore(bytes, byteIndex, byteCount, chars, charIndex) + result;
		int remainder = (pendingCount + byteCount) % 4;
		// byteCount becomes the end index, so the tail's start can be found by subtracting the
		// remainder.
		byteCount += byteIndex;
		byteIndex = byteCount - remainder;
		pendingCount = 0;
		if (byteIndex >= 0)
		{
			while (byteIndex < byteCount)
			{
				scratchBuffer[pendingCount] = bytes[byteIndex];
				pendingCount++;
				byteIndex++;
			}
		}
		return result;
	}

	internal static char ToUtf16Unit(uint value)
	{
		byte low = (byte)(55232u + (value >> 10));
		byte high = (byte)(56320u | (value & 0x3FFu));
		return (char)(high << 8 | low);
	}

	internal abstract int DecodeCore(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex);
}
