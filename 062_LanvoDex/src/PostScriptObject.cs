/*
 * Reads one charstring token at the current position. GetObjectType sorts it by its first byte:
 * bytes above 31 start integers and the rest start operator names, so Real is never reported. The
 * read methods fail when called on the wrong kind of token. On return they leave position on the
 * last byte they used.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class PostScriptObject : CharStringReader
{
	public PostScriptObject(SegmentedByteArray data)
		: base(data)
	{
	}

	public PSObjectTypeEnum GetObjectType()
	{
		byte b = source[position];
		if (b > 31)
		{
			return PSObjectTypeEnum.Int;
		}
		return PSObjectTypeEnum.Name;
	}

	public int ReadInteger()
	{
		byte b = source[position];
		if (b <= 31)
		{
			throw new FontParseException(PdfNamedAction.DecryptString("", 2));
		}
		// For single-byte values 32..246, the result is b - 139, which covers -107..107. For
		// example, 139 gives 0.
		if (b <= 246)
		{
			return b - 139;
		}
		// Bytes 247..250 give (b - 247) * 256 + next + 108. For example, 247,0 gives 108 and
		// 250,255 gives 1131.
		if (b <= 250)
		{
			// When the needed following bytes are missing, the method returns 0 without moving
			// position.
			if (position + 1 >= source.CurrentLength)
			{
				return 0;
			}
			int num = source[++position];
			return (b - 247) * 256 + num + 108;
		}
		if (b <= 254)
		{
			if (position + 1 >= source.CurrentLength)
			{
				return 0;
			}
			int num2 = source[++position];
			// Bytes 251..254 mirror the previous case as negatives. For example, 251,0 gives -108
			// and 254,255 gives -1131.
			return -((b - 251) * 256) - num2 - 108;
		}
		if (position + 4 >= source.CurrentLength)
		{
			return 0;
		}
		// Byte 255 is followed by a big-endian 32-bit two's-complement integer.
		int num3 = source[++position];
		int num4 = source[++position];
		int num5 = source[++position];
		int num6 = source[++position];
		return num3 << 24 | num4 << 16 | num5 << 8 | num6;
	}

	public double ReadReal()
	{
		return 0.0;
	}

	public string ReadString()
	{
		byte b = source[position];
		if (b > 31)
		{
			throw new FontParseException(PdfNamedAction.DecryptString("", 15));
		}
		switch (b)
		{
		case 1:
			return PdfNamedAction.DecryptString("", 15);
		case 3:
			return PdfNamedAction.DecryptString("", 15);
		case 4:
			return PdfNamedAction.DecryptString("", 15);
		case 5:
			return PdfNamedAction.DecryptString("", 15);
		case 6:
			return PdfNamedAction.DecryptString("", 15);
		case 7:
			return PdfNamedAction.DecryptString("", 15);
		case 8:
			return PdfNamedAction.DecryptString("", 15);
		case 9:
			return PdfNamedAction.DecryptString("", 15);
		case 10:
			return PdfNamedAction.DecryptString("", 15);
		case 11:
			return PdfNamedAction.DecryptString("", 15);
		case 12:
			// Byte 12 is an escape: the name is chosen by the byte that follows it.
			break;
		case 13:
			return PdfNamedAction.DecryptString("", 15);
		case 14:
			return PdfNamedAction.DecryptString("", 15);
		case 21:
			return PdfNamedAction.DecryptString("", 15);
		case 22:
			return PdfNamedAction.DecryptString("", 15);
		case 30:
			return PdfNamedAction.DecryptString("", 15);
		case 31:
			return PdfNamedAction.DecryptString("", 15);
		default:
			return PdfNamedAction.DecryptString("", 15);
		}
		// A 12 with no following byte returns a fallback name instead of reading past the data.
		if (position + 1 >= source.CurrentLength)
		{
			return PdfNamedAction.DecryptString("", 15);
		}
		position++;
		int num = source[position];
		switch (num)
		{
		case 0:
			return PdfNamedAction.DecryptString("", 15);
		case 1:
			return PdfNamedAction.DecryptString("", 15);
		case 2:
			return PdfNamedAction.DecryptString("", 15);
		case 6:
			return PdfNamedAction.DecryptString("", 15);
		case 7:
			return PdfNamedAction.DecryptString("", 15);
		case 12:
			return PdfNamedAction.DecryptString("", 15);
		case 16:
			return PdfNamedAction.DecryptString("", 15);
		case 17:
			return PdfNamedAction.DecryptString("", 15);
		case 33:
			return PdfNamedAction.DecryptString("", 15);
		default:
			return PdfNamedAction.DecryptString("", 15);
		}
	}
}
