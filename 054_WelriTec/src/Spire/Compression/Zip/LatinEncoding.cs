using System;
using System.Text;


namespace Spire.Compression.Zip
{
	/// <summary>
	/// Provides means of encoding chars into and decoding bytes from byte arrays with Latin 1 codes in target arrays
	/// </summary>
	public class LatinEncoding: Encoding
	{
		/// <summary>
		/// Calculates the number of bytes produced by encoding a set of characters from the specified character array.
		/// </summary>
		/// <param name="chars">String to encode.</param>
		/// <param name="index"> The index of the first character to encode.</param>
		/// <param name="count">The number of characters to encode.</param>
		/// <returns>The byte count.</returns>
		public override int GetByteCount(char[] chars, int index, int count)
		{
			// One byte per character, so the count equals the character count whatever the
			// characters are.
			return count;
		}

		/// <summary>
		/// Encodes a set of characters from the specified character array and stores the result in target array.
		/// </summary>
		/// <param name="chars">The character array containing the set of characters to encode.</param>
		/// <param name="charIndex">The index of the first character to encode.</param>
		/// <param name="charCount">The number of characters to encode.</param>
		/// <param name="bytes">The byte array to contain the resulting sequence of bytes.</param>
		/// <param name="byteIndex">The index at which to start writing the resulting sequence of bytes.</param>
		/// <returns>The actual number of bytes written into bytes.</returns>
		public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
		{
			// Keeps only the low byte of each char, so any character above U+00FF is truncated to
			// its low eight bits rather than replaced.
			for(int i = 0; i < charCount; i ++, charIndex ++, byteIndex ++)
				bytes[byteIndex] = (byte)(chars[charIndex] & 0xFF);
			return charCount;
		}

		/// <summary>
		/// Calculates the number of characters produced by decoding a sequence of bytes from the specified byte array.
		/// </summary>
		/// <param name="bytes">The byte array containing the sequence of bytes to decode.</param>
		/// <param name="index">The index of the first byte to decode.</param>
		/// <param name="count">The number of bytes to decode.</param>
		/// <returns>The character count.</returns>
		public override int GetCharCount(byte[] bytes, int index, int count)
		{
			// Every byte decodes to exactly one character.
			return count;
		}

		/// <summary>
		/// Decodes a sequence of bytes from the specified byte array and stores the result in target array.
		/// </summary>
		/// <param name="bytes">The byte array containing the set of bytes to decode.</param>
		/// <param name="byteIndex">The index of the first byte to decode.</param>
		/// <param name="byteCount">The number of bytes to decode.</param>
		/// <param name="chars">The character array to contain the resulting sequence of characters.</param>
		/// <param name="charIndex">The index at which to start writing the resulting sequence of characters.</param>
		/// <returns>The actual number of characters written into chars.</returns>
		public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
		{
			// Each byte is widened to a two-byte little-endian UTF-16 unit with a zero high byte,
			// so 3 input bytes become a 6-byte buffer.
			int l = byteCount*2;
			byte[] data = new byte[l];
			int c = byteIndex;
			int e = byteIndex+byteCount;
			int d = 0;
			for(;c<e;c++)
			{
				data[d] = bytes[c];
				data[d+1] = 0;
				d+=2;
			}
			// Decoding the widened buffer as UTF-16 maps every byte value 0-255 to the char with
			// the same code, producing exactly byteCount chars.
			return Unicode.GetChars(data, 0, l, chars, charIndex);
		}

		/// <summary>
		/// Calculates the maximum number of bytes produced by encoding the specified number of characters.
		/// </summary>
		/// <param name="charCount">The number of characters to encode.</param>
		/// <returns>The maximum byte count.</returns>
		public override int GetMaxByteCount(int charCount)
		{
			return charCount;
		}

		/// <summary>
		/// Calculates the maximum number of characters produced by decoding the specified number of bytes.
		/// </summary>
		/// <param name="byteCount">The number of bytes to decode.</param>
		/// <returns>The maximum character count.</returns>
		public override int GetMaxCharCount(int byteCount)
		{
			return byteCount;
		}
	}
}
