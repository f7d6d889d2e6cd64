/*
 * Decodes operand values from tvr, with tvs as the current position. ReadObjectType only inspects
 * the byte at tvs, so the caller can choose ReadNumber, ReadReal or ReadName. Those methods
 * consume any further bytes by pre-incrementing tvs and leave it on the last byte used. EncodeInt
 * writes the five-byte form that ReadNumber reads back.
 */
using System.Globalization;
using System.Text;

internal class PostScriptObjectReader : PostScriptReaderBase
{
	public PostScriptObjectReader(ByteSource source) : base(source)
	{
	}

	public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType()
	{
		byte value = tvr.aida(tvs);

		if (value == 28 || value == 29)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
		}

		if (value == 30)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
		}

		// Bytes 32 to 254 are one-byte integers and fall through to Int; the remaining bytes below
		// 32, and 255, count as names.
		if (value < 32 || value > 254)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
		}

		return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
	}

	public int ReadNumber()
	{
		byte v = tvr.aida(tvs);

		if (v == 28)
		{
			// With fewer than two bytes left, 0 is returned and tvs stays on the marker.
			if (tvs + 2 >= tvr.aidc())
			{
				return 0;
			}

			int high = tvr.aida(++tvs);
			int low = tvr.aida(++tvs);
			// The short cast sign-extends: 0xFF, 0x38 gives -200.
			return (short)((high << 8) | low);
		}

		if (v == 29)
		{
			if (tvs + 4 >= tvr.aidc())
			{
				return 0;
			}

			int y1 = tvr.aida(++tvs);
			int y2 = tvr.aida(++tvs);
			int y3 = tvr.aida(++tvs);
			int y4 = tvr.aida(++tvs);
			return (y1 << 24) | (y2 << 16) | (y3 << 8) | y4;
		}

		if (v <= 246)
		{
			return v - 139;
		}

		if (v <= 250)
		{
			if (tvs + 1 >= tvr.aidc())
			{
				return 0;
			}

			int x = tvr.aida(++tvs);
			// Two-byte positive form: 247 with 0 gives 108; 250 with 255 gives 3*256+255+108 =
			// 1131.
			return (v - 247) * 256 + x + 108;
		}

		if (v <= 254)
		{
			if (tvs + 1 >= tvr.aidc())
			{
				return 0;
			}

			int x = tvr.aida(++tvs);
			// Mirrors the positive form: 254 with 255 gives -(3*256)-255-108 = -1131.
			return -((v - 251) * 256) - x - 108;
		}

		return 0;
	}

	public double ReadReal()
	{
		// Reads from the byte after tvs, so tvs must be on the marker; the high nibble comes
		// first.
		byte d = tvr.aida(++tvs);
		StringBuilder buffer = new StringBuilder();
		bool highNibble = true;
		bool endReached = false;

		while (true)
		{
			byte b = highNibble ? (byte)(d >> 4) : (byte)(d & 0x0F);

			if (b <= 9)
			{
				buffer.Append(b);
			}
			else
			{
				switch (b)
				{
					case 10:
						buffer.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
						break;
					// Nibbles 11, 12 and 14 append nothing, and 13 has no case, so they are all
					// skipped.
					case 11:
						buffer.Append("");
						break;
					case 12:
						buffer.Append("");
						break;
					case 14:
						buffer.Append("");
						break;
					case 15:
						endReached = true;
						break;
				}
			}

			if (endReached)
			{
				break;
			}

			highNibble = !highNibble;
			// The next byte is fetched only after both nibbles are used, so 0x1A 0x5F yields "1.5"
			// and tvs ends on 0x5F.
			if (highNibble)
			{
				d = tvr.aida(++tvs);
			}
		}

		// If the first nibble is 15, the text is empty and double.Parse throws FormatException.
		return double.Parse(buffer.ToString(), CultureInfo.InvariantCulture);
	}

	public string ReadName()
	{
		byte v = tvr.aida(tvs);

		// Only bytes up to 31 are names; 12 is a two-byte form that advances tvs to the next byte,
		// unless none remains.
		if (v > 31)
		{
			throw new ParseException("");
		}

		switch (v)
		{
			case 0:
				return "";
			case 1:
				return "";
			case 2:
				return "";
			case 3:
				return "";
			case 4:
				return "";
			case 5:
				return "";
			case 12:
				if (tvs + 1 >= tvr.aidc())
				{
					return "";
				}

				tvs++;
				switch (tvr.aida(tvs))
				{
					case 0:
						return "";
					case 1:
						return "";
					case 2:
						return "";
					case 3:
						return "";
					case 4:
						return "";
					case 5:
						return "";
					case 6:
						return "";
					case 7:
						return "";
					case 8:
						return "";
					case 20:
						return "";
					case 21:
						return "";
					case 22:
						return "";
					case 23:
						return "";
					case 30:
						return "";
					case 31:
						return "";
					case 32:
						return "";
					case 33:
						return "";
					case 34:
						return "";
					case 35:
						return "";
					case 36:
						return "";
					case 37:
						return "";
					case 38:
						return "";
					default:
						return "";
				}
			case 13:
				return "";
			case 14:
				return "";
			case 15:
				return "";
			case 16:
				return "";
			case 17:
				return "";
			case 18:
				return "";
			default:
				return "";
		}
	}

	public static byte[] EncodeInt(int i)
	{
		// Always marker 29 plus four big-endian bytes; 1000 becomes 29, 0, 0, 3, 232.
		byte[] result = new byte[]
		{
			29, (byte)(i >> 24), (byte)(i >> 16), (byte)(i >> 8), (byte)i
		};
		return result;
	}
}
