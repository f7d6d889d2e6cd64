using System;
using System.IO;

internal class AsciiHexFilter : FilterBase
{
	public LanvoDex.CompressionType Compression
	{
		get
		{
			return LanvoDex.CompressionType.ASCIIHex;
		}
	}

	public string Name
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.b("鈌鰏侚肑ꀰ፜㘠䘢》", 6);
		}
	}

	public byte[] Encode(byte[] data)
	{
		AsciiHexEncoder encoder = new AsciiHexEncoder();
		byte[] result = encoder.Encode(data);
		return result;
	}

	public byte[] Encode(string data)
	{
		return null;
	}

	public Stream Encode(Stream data)
	{
		return null;
	}

	public byte[] Decode(string data)
	{
		return null;
	}

	public byte[] Decode(byte[] data)
	{
		AsciiHexEncoder encoder = new AsciiHexEncoder();
		byte[] result = encoder.Decode(data, null);
		return result;
	}

	public Stream Decode(Stream data)
	{
		return null;
	}

	private class AsciiHexEncoder
	{
		public byte[] Encode(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("龡⬦㈨娪㨬⴮㌰嘲 ", 16));
			}
			int length = data.Length;
			// Each input byte becomes exactly two output characters, so the result is twice the
			// input length and an empty input gives an empty array.
			byte[] result = new byte[2 * length];
			int position = 0;
			for (int i = 0; i < length; i++)
			{
				byte value = data[i];
				int high = value >> 4;
				int low = value & 0xF;
				// Adding 48 maps nibbles 0 to 9 onto the characters '0' to '9', and adding 55 maps
				// 10 to 15 onto 'A' to 'F', so output is always uppercase; for example 0xAF gives
				// 65 ('A') then 70 ('F').
				result[position++] = (byte)(high + (high < 10 ? 48 : 55));
				result[position++] = (byte)(low + (low < 10 ? 48 : 55));
			}
			return result;
		}

		internal byte[] Decode(byte[] data, PdfObject options)
		{
			if (data == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("龡⬦㈨娪㨬⴮㌰嘲 ", 5));
			}
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// The flag flips after every hex digit, and high keeps the first nibble of a pair
				// until its second digit arrives.
				bool expectHigh = true;
				int high = 0;
				for (int i = 0; i < data.Length; i++)
				{
					int value = data[i] & 0xFF;
					// Byte 62 is '>', which ends the data, so anything after it is ignored.
					if (value == 62)
					{
						break;
					}
					if (IsWhitespace(value))
					{
						continue;
					}
					int digit = HexValue(value);
					// A byte that is neither whitespace nor a hex digit throws instead of being
					// skipped.
					if (digit == -1)
					{
						throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("龡⬦㈨韪㌬の㈰該⼴簶䬸氺吼᤾", 5));
					}
					if (expectHigh)
					{
						high = digit;
					}
					else
					{
						memoryStream.WriteByte((byte)((high << 4) + digit));
					}
					expectHigh = !expectHigh;
				}
				// An odd number of digits leaves a pending high nibble, which is written with a
				// zero low nibble, so "A" decodes to 0xA0.
				if (!expectHigh)
				{
					memoryStream.WriteByte((byte)(high << 4));
				}
				return memoryStream.ToArray();
			}
		}

		public bool IsWhitespace(int value)
		{
			return value == 0 || value == 9 || value == 10 || value == 12 || value == 13 || value == 32;
		}

		/// <summary>
		/// Accepts both upper and lower case digits and returns -1 for any other byte.
		/// </summary>
		public int HexValue(int value)
		{
			if (value >= 48 && value <= 57)
			{
				return value - 48;
			}
			if (value >= 65 && value <= 70)
			{
				return value - 65 + 10;
			}
			if (value >= 97 && value <= 102)
			{
				return value - 97 + 10;
			}
			return -1;
		}
	}
}
