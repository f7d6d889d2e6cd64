/*
 * Converts bytes to and from ASCII hexadecimal text behind the ICompressor interface. Compress
 * writes two uppercase hex digits per byte and Decompress parses them back, while the text and
 * stream methods return null.
 */
using System;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;

internal class PdfIdentityEncryptor : ICompressor
{
	public CompressionType Level
	{
		get
		{
			return CompressionType.ASCIIHex;
		}
	}

	public string Name
	{
		get
		{
			return PdfNamedAction.b("臻︧׉琓섡䷟矡˯", 6);
		}
	}

	public byte[] Compress(byte[] data)
	{
		HexEncoder encoder = new HexEncoder();
		return encoder.HexEncode(data);
	}

	public byte[] CompressText(string data)
	{
		return null;
	}

	public Stream CompressStream(Stream data)
	{
		return null;
	}

	public byte[] DecompressText(string data)
	{
		return null;
	}

	public byte[] Decompress(byte[] data)
	{
		HexEncoder encoder = new HexEncoder();
		return encoder.EncodeFiltered(data, null);
	}

	public Stream DecompressStream(Stream data)
	{
		return null;
	}

	private class HexEncoder
	{
		public byte[] HexEncode(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("臻︧׉琓섡䷟矡˯", 13));
			}
			int length = data.Length;
			byte[] result = new byte[2 * length];
			int position = 0;
			for (int i = 0; i < length; i++)
			{
				byte b = data[i];
				// Adding 48 maps 0-9 to '0'-'9', and adding 55 maps 10-15 to 'A'-'F', so 0x3F
				// becomes '3','F'.
				result[position++] = (byte)((b >> 4) + ((b >> 4 < 10) ? 48 : 55));
				result[position++] = (byte)((b & 0xF) + (((b & 0xF) < 10) ? 48 : 55));
			}
			return result;
		}

		/// <summary>
		/// Reads digit pairs until '&gt;' or the end of the data, skipping whitespace and throwing
		/// on any other non-hex byte.
		/// </summary>
		internal byte[] EncodeFiltered(byte[] data, IEnabledState state)
		{
			if (data == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("臻︧׉琓섡䷟矡˯", 18));
			}
			byte[] result;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				bool highNibble = true;
				int high = 0;
				for (int i = 0; i < data.Length; i++)
				{
					int ch = data[i] & 0xFF;
					if (ch == 62)
					{
						break;
					}
					if (IsWhiteSpace(ch))
					{
						continue;
					}
					int value = HexDigitValue(ch);
					if (value == -1)
					{
						throw new ArgumentException(PdfNamedAction.b("臻︧׉琓섡䷟矡˯", 18));
					}
					if (highNibble)
					{
						high = value;
					}
					else
					{
						memoryStream.WriteByte((byte)((high << 4) + value));
					}
					highNibble = !highNibble;
				}
				// An odd digit count leaves a pending high nibble, which is written with a zero
				// low nibble, so "A" decodes to 0xA0.
				if (!highNibble)
				{
					memoryStream.WriteByte((byte)(high << 4));
				}
				result = memoryStream.ToArray();
			}
			return result;
		}

		public bool IsWhiteSpace(int ch)
		{
			// NUL, tab, line feed, form feed, carriage return and space count as whitespace.
			if (ch == 0 || ch == 9 || ch == 10 || ch == 12 || ch == 13)
			{
				return true;
			}
			return ch == 32;
		}

		public int HexDigitValue(int ch)
		{
			// Accepts 0-9, A-F and a-f, and returns -1 for anything else.
			if (ch >= 48 && ch <= 57)
			{
				return ch - 48;
			}
			if (ch >= 65 && ch <= 70)
			{
				return ch - 65 + 10;
			}
			if (ch >= 97 && ch <= 102)
			{
				return ch - 97 + 10;
			}
			return -1;
		}
	}
}
