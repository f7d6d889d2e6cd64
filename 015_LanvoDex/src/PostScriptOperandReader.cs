/*
 * Decodes one operand at a time from a byte stream, with the first byte at Position choosing the
 * encoding. A caller can peek with ReadObjectType and then call ReadInteger, ReadFixed or
 * ReadName. Multi-byte reads leave Position on the last byte they consume, and single-byte reads
 * leave it unchanged, so the caller must step past the token itself. The charStringType given to
 * the constructor changes only how byte 255 is classified.
 */
using LanvoDex.Actions;

internal class PostScriptOperandReader : ByteReader
{
	/// <summary>
	/// The shown code tests only for the value 2, which makes ReadObjectType report byte 255 as
	/// Real instead of Int.
	/// </summary>
	private int charStringType;

	public PostScriptOperandReader(SegmentedByteBuffer source, int charStringType)
		: base(source)
	{
		this.charStringType = charStringType;
	}

	/// <summary>
	/// Peeks at the current byte without moving Position. Bytes 28 and 32 to 254 are Int, and 255
	/// is Real only when charStringType is 2. Every other byte (0 to 27 and 29 to 31) is Name.
	/// </summary>
	public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType()
	{
		byte b = this.Source.GetByte(this.Position);
		if (b == 28)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
		}
		if (b >= 32 && b < 255)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
		}
		if (b == 255)
		{
			if (this.charStringType != 2)
			{
				return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
			}
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
		}
		return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
	}

	/// <summary>
	/// Returns the current byte, from 0 to 255, without advancing.
	/// </summary>
	public int ReadUnsignedByte()
	{
		return this.Source.GetByte(this.Position);
	}

	/// <summary>
	/// The first byte sets the encoded length. On truncated input this returns 0 and leaves
	/// Position unchanged.
	/// </summary>
	public int ReadInteger()
	{
		byte num = this.Source.GetByte(this.Position);
		if (num == 28)
		{
			if (this.Position + 2 >= this.Source.CurrentLength)
			{
				return 0;
			}
			this.Position++;
			int num6 = this.Source.GetByte(this.Position);
			this.Position++;
			int num7 = this.Source.GetByte(this.Position);
			// The two big-endian bytes are cast through short to sign-extend them, so FF FE gives
			// -2.
			return (short)(num6 << 8 | num7);
		}
		if (num <= 246)
		{
			// This one-byte form is also reached by bytes below 32. For example, 139 gives 0, 32
			// gives -107 and 246 gives 107.
			return num - 139;
		}
		if (num <= 250)
		{
			if (this.Position + 1 >= this.Source.CurrentLength)
			{
				return 0;
			}
			this.Position++;
			int num2 = this.Source.GetByte(this.Position);
			// 247 followed by 0 gives 108, and 250 followed by 255 gives 3*256+255+108 = 1131.
			return (num - 247) * 256 + num2 + 108;
		}
		if (num <= 254)
		{
			if (this.Position + 1 >= this.Source.CurrentLength)
			{
				return 0;
			}
			this.Position++;
			int num4 = this.Source.GetByte(this.Position);
			// This mirrors the positive range: 251 followed by 0 gives -108, and 254 followed by
			// 255 gives -1131.
			return -((num - 251) * 256) - num4 - 108;
		}
		// Only byte 255 gets here, and it is read as a four-byte big-endian 32-bit integer.
		if (this.Position + 4 >= this.Source.CurrentLength)
		{
			return 0;
		}
		this.Position++;
		int num9 = this.Source.GetByte(this.Position);
		this.Position++;
		int num10 = this.Source.GetByte(this.Position);
		this.Position++;
		int num11 = this.Source.GetByte(this.Position);
		this.Position++;
		int num12 = this.Source.GetByte(this.Position);
		return num9 << 24 | num10 << 16 | num11 << 8 | num12;
	}

	/// <summary>
	/// Reads a 16.16 value after a 255 prefix. Any other prefix, or truncated input, yields 0.0
	/// without advancing.
	/// </summary>
	public double ReadFixed()
	{
		byte num = this.Source.GetByte(this.Position);
		if (num != 255)
		{
			return 0.0;
		}
		if (this.Position + 4 >= this.Source.CurrentLength)
		{
			return 0.0;
		}
		this.Position++;
		int num1 = this.Source.GetByte(this.Position);
		this.Position++;
		int num2 = this.Source.GetByte(this.Position);
		this.Position++;
		int num3 = this.Source.GetByte(this.Position);
		this.Position++;
		int num4 = this.Source.GetByte(this.Position);
		short num5 = (short)(num1 << 8 | num2);
		int num6 = num3 << 8 | num4;
		// A signed integer part is added to an unsigned fraction: 00 01 80 00 gives 1.5, and FF FF
		// 80 00 gives -1 + 0.5 = -0.5.
		return (double)num5 + (double)num6 / 65536.0;
	}

	/// <summary>
	/// Maps the current byte to a string through PdfNamedAction.DecryptString. Bytes above 31 throw
	/// ObjectFormatException.
	/// </summary>
	public string ReadName()
	{
		int key = 3;
		byte num = this.Source.GetByte(this.Position);
		if (num > 31)
		{
			throw new ObjectFormatException(PdfNamedAction.DecryptString("", key));
		}
		switch (num)
		{
		case 1:
			return PdfNamedAction.DecryptString("", key);
		case 3:
			return PdfNamedAction.DecryptString("", key);
		case 4:
			return PdfNamedAction.DecryptString("", key);
		case 5:
			return PdfNamedAction.DecryptString("", key);
		case 6:
			return PdfNamedAction.DecryptString("", key);
		case 7:
			return PdfNamedAction.DecryptString("", key);
		case 8:
			return PdfNamedAction.DecryptString("", key);
		case 10:
			return PdfNamedAction.DecryptString("", key);
		case 11:
			return PdfNamedAction.DecryptString("", key);
		// Byte 12 is an escape: the byte after it selects the string, and Position moves onto that
		// byte. If no byte follows, a separate string is returned without advancing.
		case 12:
			if (this.Position + 1 >= this.Source.CurrentLength)
			{
				return PdfNamedAction.DecryptString("", key);
			}
			this.Position++;
			int num2 = this.Source.GetByte(this.Position);
			switch (num2)
			{
			case 3:
				return PdfNamedAction.DecryptString("", key);
			case 4:
				return PdfNamedAction.DecryptString("", key);
			case 5:
				return PdfNamedAction.DecryptString("", key);
			case 9:
				return PdfNamedAction.DecryptString("", key);
			case 10:
				return PdfNamedAction.DecryptString("", key);
			case 11:
				return PdfNamedAction.DecryptString("", key);
			case 12:
				return PdfNamedAction.DecryptString("", key);
			case 14:
				return PdfNamedAction.DecryptString("", key);
			case 15:
				return PdfNamedAction.DecryptString("", key);
			case 18:
				return PdfNamedAction.DecryptString("", key);
			case 20:
				return PdfNamedAction.DecryptString("", key);
			case 21:
				return PdfNamedAction.DecryptString("", key);
			case 22:
				return PdfNamedAction.DecryptString("", key);
			case 23:
				return PdfNamedAction.DecryptString("", key);
			case 24:
				return PdfNamedAction.DecryptString("", key);
			case 26:
				return PdfNamedAction.DecryptString("", key);
			case 27:
				return PdfNamedAction.DecryptString("", key);
			case 28:
				return PdfNamedAction.DecryptString("", key);
			case 29:
				return PdfNamedAction.DecryptString("", key);
			case 30:
				return PdfNamedAction.DecryptString("", key);
			case 34:
				return PdfNamedAction.DecryptString("", key);
			case 35:
				return PdfNamedAction.DecryptString("", key);
			case 36:
				return PdfNamedAction.DecryptString("", key);
			case 37:
				return PdfNamedAction.DecryptString("", key);
			// Unlisted second bytes still return a string rather than throwing.
			default:
				return PdfNamedAction.DecryptString("", key);
			}
		case 14:
			return PdfNamedAction.DecryptString("", key);
		case 18:
			return PdfNamedAction.DecryptString("", key);
		case 19:
			return PdfNamedAction.DecryptString("", key);
		case 20:
			return PdfNamedAction.DecryptString("", key);
		case 21:
			return PdfNamedAction.DecryptString("", key);
		case 22:
			return PdfNamedAction.DecryptString("", key);
		case 23:
			return PdfNamedAction.DecryptString("", key);
		case 24:
			return PdfNamedAction.DecryptString("", key);
		case 25:
			return PdfNamedAction.DecryptString("", key);
		case 26:
			return PdfNamedAction.DecryptString("", key);
		case 27:
			return PdfNamedAction.DecryptString("", key);
		case 29:
			return PdfNamedAction.DecryptString("", key);
		case 30:
			return PdfNamedAction.DecryptString("", key);
		case 31:
			return PdfNamedAction.DecryptString("", key);
		// Unlisted bytes from 0 to 31 fall here and return a string rather than throwing.
		default:
			return PdfNamedAction.DecryptString("", key);
		}
	}
}
