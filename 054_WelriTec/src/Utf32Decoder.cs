/*
 * Base for the UTF-32 decoders: GetChars completes a four-byte group left over from the previous
 * call, decodes the whole groups in the new bytes through the subclass's DecodeCore, and keeps the
 * trailing 0–3 bytes in pendingBuffer for the next call.
 */
using System.Text;

internal abstract class Utf32Decoder : Decoder
{
	internal byte[] pendingBuffer = new byte[4];

	internal int pendingCount;

	public override int GetCharCount(byte[] bytes, int byteIndex, int byteCount)
	{
		// Counts whole groups including held bytes: 6 new bytes plus 2 pending give 2.
		return (byteCount + pendingCount) / 4;
	}

	public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
	{
		int result = pendingCount;
		if (pendingCount > 0)
		{
			while (result < 4)
			{
				pendingBuffer[result] = bytes[byteIndex];
				byteIndex++;
				byteCount--;
				result++;
			}
			result = 1;
			DecodeCore(pendingBuffer, 0, 4, chars, charIndex);
			charIndex++;
		}
		else
		{
			result = 0;
		}
		result = DecodeCore(bytes, byteIndex, byteCount, chars, charIndex) + result;
		// Bytes to carry over: with nothing pending and 10 bytes, this is 2, and the loop below
		// copies the last two input bytes.
		int remainder = (pendingCount + byteCount) % 4;
		byteCount += byteIndex;
		byteIndex = byteCount - remainder;
		pendingCount = 0;
		if (byteIndex >= 0)
		{
			while (byteIndex < byteCount)
			{
				pendingBuffer[pendingCount] = bytes[byteIndex];
				pendingCount++;
				byteIndex++;
			}
		}
		return result;
	}

	internal static char ToSurrogateChar(uint codePoint)
	{
		byte high = (byte)(55232u + (codePoint >> 10));
		byte low = (byte)(56320u | codePoint & 1023u);
		return (char)(low << 8 | high);
	}

	internal abstract int DecodeCore(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex);
}
