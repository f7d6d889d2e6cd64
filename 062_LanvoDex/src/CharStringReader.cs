/*
 * Steps a cursor through a byte buffer and decodes the operand and operator encoding of Compact
 * Font Format DICT data. CharStringReader holds the shared cursor, and CffDictReader reads the
 * byte under it: ReadObjectType decides whether ReadInteger, ReadReal or ReadOperator applies.
 * Each read method leaves the cursor on the last byte it consumed, so callers call MoveNext before
 * the next token. EncodeInteger writes the five-byte integer form that ReadInteger decodes.
 */
using System;
using System.Globalization;
using System.Text;

internal class CharStringReader
{
	protected SegmentedByteArray source;

	protected int position;

	public CharStringReader(SegmentedByteArray data)
	{
		source = data;
		// -1 means no byte is current yet, so MoveNext must succeed once before any read.
		position = -1;
	}

	public bool MoveNext()
	{
		// On an empty source this returns false at once because -1 < -1 fails; at the last byte it
		// returns false and keeps position there.
		if (position < source.CurrentLength - 1L)
		{
			position++;
			return true;
		}
		return false;
	}

	public int Position
	{
		get
		{
			return position;
		}
	}

	public long Length
	{
		get
		{
			return source.CurrentLength;
		}
	}

	public SegmentedByteArray Source
	{
		get
		{
			return source;
		}
	}
}

internal class CffDictReader : CharStringReader
{
	public CffDictReader(SegmentedByteArray data)
		: base(data)
	{
	}

	public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType()
	{
		// The token is classified by its first byte without moving the cursor: 28, 29 and 32-254
		// are integers, 30 is a real, and the rest (0-27, 31, 255) fall through to Name.
		byte b = source[position];
		if (b >= 28 && b <= 29)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
		}
		if (b >= 32 && b <= 254)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
		}
		if (b == 30)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
		}
		return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
	}

	public int ReadInteger()
	{
		byte b = source[position];
		if (b == 28)
		{
			// A truncated operand returns 0 without moving the cursor; the other multi-byte forms
			// are checked the same way.
			if (position + 2 >= source.CurrentLength)
			{
				return 0;
			}
			int high = source[++position];
			int low = source[++position];
			// The short cast sign-extends the big-endian pair, e.g. 0xFF 0x38 gives -200.
			return (short)(high << 8 | low);
		}
		if (b == 29)
		{
			if (position + 4 >= source.CurrentLength)
			{
				return 0;
			}
			int d = source[++position];
			int e = source[++position];
			int f = source[++position];
			int g = source[++position];
			return d << 24 | e << 16 | f << 8 | g;
		}
		if (b <= 246)
		{
			// Single-byte form: 139 gives 0, 32 gives -107, 246 gives 107.
			return b - 139;
		}
		if (b <= 250)
		{
			if (position + 1 >= source.CurrentLength)
			{
				return 0;
			}
			int h = source[++position];
			// 247 followed by 0 gives 108; 250 followed by 255 gives 3*256+255+108 = 1131.
			return (b - 247) * 256 + h + 108;
		}
		if (b <= 254)
		{
			if (position + 1 >= source.CurrentLength)
			{
				return 0;
			}
			int i = source[++position];
			// Mirror of the positive range: 251 followed by 0 gives -108; 254 followed by 255
			// gives -1131.
			return -((b - 251) * 256) - i - 108;
		}
		return 0;
	}

	public double ReadReal()
	{
		// The cursor must sit on the 30 prefix; this read steps past it. Nibbles are taken high
		// first and built into text for double.Parse, e.g. bytes 1A 5F give "1", ".", "5", then
		// nibble 15 stops, parsing 1.5. Nibble 13 appends nothing.
		byte current = source[++position];
		StringBuilder stringBuilder = new StringBuilder();
		bool highNibble = true;
		bool done = false;
		while (true)
		{
			byte nibble = highNibble ? (byte)(current >> 4) : (byte)(current & 0xF);
			if (nibble <= 9)
			{
				stringBuilder.Append(nibble);
			}
			else
			{
				switch (nibble)
				{
				case 10:
					stringBuilder.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
					break;
				case 11:
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 7));
					break;
				case 12:
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 7));
					break;
				case 14:
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 7));
					break;
				case 15:
					done = true;
					break;
				}
			}
			if (done)
			{
				break;
			}
			highNibble = !highNibble;
			// A new byte is fetched only after both nibbles are used, so the cursor ends on the
			// byte holding the 15 terminator.
			if (highNibble)
			{
				current = source[++position];
			}
		}
		return double.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
	}

	public string ReadOperator()
	{
		byte b = source[position];
		// Values above 31 are operands, not operators, so they raise an exception.
		if (b > 31)
		{
			throw new sprᬻ(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		switch (b)
		{
		case 0:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 1:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 2:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 3:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 4:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 5:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		// 12 is the escape prefix; the following byte selects the operator.
		case 12:
			break;
		case 13:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 14:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 15:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 16:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 17:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 18:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		default:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		}
		// If the escape byte is last in the buffer, this returns early and the cursor stays on the
		// 12.
		if (position + 1 >= source.CurrentLength)
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		}
		position++;
		int escaped = source[position];
		switch (escaped)
		{
		case 0:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 1:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 2:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 3:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 4:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 5:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 6:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 7:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 8:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 20:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 21:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 22:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 23:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 30:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 31:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 32:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 33:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 34:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 35:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 36:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 37:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		case 38:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		default:
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		}
	}

	public static byte[] EncodeInteger(int value)
	{
		// This always uses the five-byte 29 form, big-endian, even for small values: 1000 becomes
		// 29, 0, 0, 3, 232, which ReadInteger reads back as 1000.
		return new byte[5]
		{
			29,
			(byte)(value >> 24),
			(byte)(value >> 16),
			(byte)(value >> 8),
			(byte)value
		};
	}
}
