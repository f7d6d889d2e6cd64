/*
 * ByteCursor steps an index forward through a SegmentedBuffer, and CffDataReader decodes the value
 * at that index using the CFF DICT operand encoding. A caller advances with MoveNext and asks
 * ReadObjectType what the current byte starts. It then calls ReadInteger, ReadReal or
 * ReadRealString, and each of these moves the shared position onto the last byte it consumed.
 * EncodeInteger goes the other way and writes an integer in the fixed five-byte form.
 */
using LanvoDex.Actions;
using System.Text;
using System.Globalization;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class ByteCursor
{
	protected SegmentedBuffer source;
	/// <summary>
	/// Index of the current byte; it starts at -1 so the first MoveNext lands on byte 0.
	/// </summary>
	protected int position;

	public ByteCursor(SegmentedBuffer A_0)
	{
		source = A_0;
		position = -1;
	}

	/// <summary>
	/// Advances one byte and returns true; at the last byte it returns false and leaves the
	/// position where it is.
	/// </summary>
	public bool MoveNext()
	{
		if (position < (source.CurrentLength() - 1))
		{
			position++;
			return true;
		}

		return false;
	}

	public int Position()
	{
		return position;
	}

	public long Length()
	{
		return source.CurrentLength();
	}

	public SegmentedBuffer Source()
	{
		return source;
	}
}

internal class CffDataReader : ByteCursor
{
	public CffDataReader(SegmentedBuffer A_0)
		: base(A_0)
	{
	}

	/// <summary>
	/// Classifies the current byte without moving: 28, 29 and 32..254 start integers, 30 starts a
	/// real, and every other byte is treated as a name.
	/// </summary>
	public PSObjectTypeEnum ReadObjectType()
	{
		byte iar;

		iar = source[position];

		if (iar == 28 || iar == 29)
		{
			return PSObjectTypeEnum.Int;
		}
		else if (iar >= 32 && iar <= 254)
		{
			return PSObjectTypeEnum.Int;
		}
		else if (iar == 30)
		{
			return PSObjectTypeEnum.Real;
		}

		return PSObjectTypeEnum.Name;
	}

	/// <summary>
	/// When too few bytes remain, these branches return 0 without advancing. Otherwise the position
	/// is left on the last byte read.
	/// </summary>
	public int ReadInteger()
	{
		byte iar;
		int b1;
		int b2;
		int b3;
		int b4;

		iar = source[position];

		if (iar == 28)
		{
			if (position + 2 >= source.CurrentLength())
			{
				return 0;
			}

			position++;
			b1 = source[position];
			position++;
			b2 = source[position];
			// Two bytes form a big-endian signed 16-bit value, e.g. 28 0xFF 0x38 gives
			// (short)0xFF38 = -200.
			return (short)((b1 << 8) | b2);
		}
		else if (iar == 29)
		{
			if (position + 4 >= source.CurrentLength())
			{
				return 0;
			}

			position++;
			b1 = source[position];
			position++;
			b2 = source[position];
			position++;
			b3 = source[position];
			position++;
			b4 = source[position];
			return ((b1 << 24) | (b2 << 16) | (b3 << 8) | b4);
		}
		else if (iar <= 246)
		{
			// One-byte form, e.g. 139 gives 0 and 246 gives 107.
			return iar - 139;
		}
		else if (iar <= 250)
		{
			if (position + 1 >= source.CurrentLength())
			{
				return 0;
			}

			position++;
			int b = source[position];
			// Two-byte positive form, e.g. 247 0 gives 108 and 250 255 gives 3*256+255+108 = 1131.
			return ((iar - 247) * 256) + b + 108;
		}
		else if (iar <= 254)
		{
			if (position + 1 >= source.CurrentLength())
			{
				return 0;
			}

			position++;
			int b = source[position];
			// Mirror of the positive form, e.g. 251 0 gives -108 and 254 255 gives -1131.
			return -((iar - 251) * 256) - b - 108;
		}

		return 0;
	}

	/// <summary>
	/// Reads nibbles, high nibble first, starting at the byte after the current one. It builds a
	/// text number and stops at nibble 15, leaving the position on that byte. For example, 0x1A
	/// 0x2F gives "1", ".", "2", which parses as 1.2.
	/// </summary>
	public double ReadReal()
	{
		byte b;
		byte p;

		b = source[++position];

		StringBuilder r;
		bool fHigh, fEnd;

		r = new StringBuilder();

		fHigh = true;
		fEnd = false;

		while (!fEnd)
		{
			p = fHigh ? (byte)(b >> 4) : (byte)(b & 15);

			switch (p)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
					r.Append(p);
					break;

				case 10:
					// The invariant separator matches the InvariantCulture parse at the end.
					r.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
					break;

				case 11:
					r.Append(PdfNamedAction.b("", 19));
					break;

				case 12:
					r.Append(PdfNamedAction.b("", 19));
					break;

				case 13:
					break;

				case 14:
					r.Append(PdfNamedAction.b("", 19));
					break;

				case 15:
					fEnd = true;
					break;
			}

			if (fEnd)
				break;

			fHigh = !fHigh;
			// A new byte is fetched only after both of its nibbles are used.
			if (fHigh)
			{
				b = source[++position];
			}
		}

		return double.Parse(r.ToString(), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Maps a byte below 32 to a string. Byte 12 is an escape, so the following byte selects the
	/// string instead.
	/// </summary>
	public string ReadRealString()
	{
		byte b;
		byte n;

		b = source[position];

		if (b > 31)
		{
			throw new ParsingFailureException("How did we get there.");
		}

		switch (b)
		{
			case 0:
				return PdfNamedAction.b("", 19);
			case 1:
				return PdfNamedAction.b("", 19);
			case 2:
				return PdfNamedAction.b("", 19);
			case 3:
				return PdfNamedAction.b("", 19);
			case 4:
				return PdfNamedAction.b("", 19);
			case 5:
				return PdfNamedAction.b("", 19);
			case 13:
				return PdfNamedAction.b("", 19);
			case 14:
				return PdfNamedAction.b("", 19);
			case 15:
				return PdfNamedAction.b("", 19);
			case 16:
				return PdfNamedAction.b("", 19);
			case 17:
				return PdfNamedAction.b("", 19);
			case 18:
				return PdfNamedAction.b("", 19);

			case 12:
				if (position + 1 >= source.CurrentLength())
				{
					return PdfNamedAction.b("", 19);
				}

				position++;
				n = source[position];

				switch (n)
				{
					case 0:
						return PdfNamedAction.b("", 19);
					case 1:
						return PdfNamedAction.b("", 19);
					case 2:
						return PdfNamedAction.b("", 19);
					case 3:
						return PdfNamedAction.b("", 19);
					case 4:
						return PdfNamedAction.b("", 19);
					case 5:
						return PdfNamedAction.b("", 19);
					case 6:
						return PdfNamedAction.b("", 19);
					case 7:
						return PdfNamedAction.b("", 19);
					case 8:
						return PdfNamedAction.b("", 19);
					case 20:
						return PdfNamedAction.b("", 19);
					case 21:
						return PdfNamedAction.b("", 19);
					case 22:
						return PdfNamedAction.b("", 19);
					case 23:
						return PdfNamedAction.b("", 19);
					case 30:
						return PdfNamedAction.b("", 19);
					case 31:
						return PdfNamedAction.b("", 19);
					case 32:
						return PdfNamedAction.b("", 19);
					case 33:
						return PdfNamedAction.b("", 19);
					case 34:
						return PdfNamedAction.b("", 19);
					case 35:
						return PdfNamedAction.b("", 19);
					case 36:
						return PdfNamedAction.b("", 19);
					case 37:
						return PdfNamedAction.b("", 19);
					case 38:
						return PdfNamedAction.b("", 19);
					default:
						return PdfNamedAction.b("", 19);
				}

			default:
				return PdfNamedAction.b("", 19);
		}
	}


	/// <summary>
	/// Always uses the five-byte form, even for small values, e.g. 1131 becomes 29 0x00 0x00 0x04
	/// 0x6B.
	/// </summary>
	public static byte[] EncodeInteger(int A_0)
	{
		return new byte[] {
			29,
			(byte)(A_0 >> 24),
			(byte)(A_0 >> 16),
			(byte)(A_0 >> 8),
			(byte)A_0,
		};
	}
}
