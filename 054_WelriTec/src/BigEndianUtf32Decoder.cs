/*
 * Turns big-endian UTF-32 bytes into chars, one four-byte group at a time, for the Utf32Decoder
 * base, which holds partial groups between calls.
 */
using System.Globalization;

internal class BigEndianUtf32Decoder : Utf32Decoder
{
	internal override int DecodeCore(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
	{
		// Turned into an end index, so the loop reads only whole groups and leaves any trailing
		// bytes untouched.
		byteCount += byteIndex;
		int position = byteIndex;
		int charPosition = charIndex;
		while (position + 3 < byteCount)
		{
			// Most significant byte first: bytes 00 01 F6 00 give 0x1F600.
			uint codePoint = (uint)bytes[position] << 24 | (uint)bytes[position + 1] << 16 | (uint)bytes[position + 2] << 8 | bytes[position + 3];
			if (codePoint > 1114111u)
			{
				throw new FieldCodeException(string.Format(CultureInfo.CurrentUICulture, WelriTec.BookmarkStart.b("", 14), codePoint));
			}
			if (codePoint > 65535u)
			{
				chars[charPosition] = ToSurrogateChar(codePoint);
				charPosition++;
			}
			else if (codePoint < 55296u || codePoint > 57343u)
			{
				chars[charPosition] = (char)codePoint;
			}
			else
			{
				throw new FieldCodeException(string.Format(CultureInfo.CurrentUICulture, WelriTec.BookmarkStart.b("", 14), codePoint));
			}
			charPosition++;
			position += 4;
		}
		return charPosition - charIndex;
	}
}
