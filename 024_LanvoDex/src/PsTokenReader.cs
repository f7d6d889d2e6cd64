/// <summary>
/// Decodes operand and operator bytes from a ByteSource. Each read takes the byte at position sft
/// through sfs.aetr, and bounds checks compare against sfs.aett(). ReadObjectType classifies the
/// current byte without moving, so a caller can then pick ReadIntegerOperand, ReadRealOperand or
/// ReadOperatorName. Each reader advances sft over the extra bytes it consumes but leaves it on the
/// last byte read, so the caller must step past that byte itself. When too few bytes remain, a
/// reader returns 0 (or "op12") without advancing.
/// </summary>
internal class PsTokenReader : PsObject
{
	/// <summary>
	/// Only consulted for a lead byte of 255: a value of 2 classifies it as Real, and any other
	/// value as Int.
	/// </summary>
	private int format;

	public PsTokenReader(ByteSource source, int format) : base(source)
	{
		this.format = format;
	}

	public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType()
	{
		int seq = sfs.aetr(sft);
		// 28 must be tested before the below-32 range, because it introduces a 16-bit integer
		// rather than an operator.
		if (seq == 28)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
		}
		if (seq < 32)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
		}
		if (seq < 255)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
		}
		if (format == 2)
		{
			return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
		}
		return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
	}

	public int ReadByte()
	{
		return sfs.aetr(sft);
	}

	public int ReadIntegerOperand()
	{
		byte seq = sfs.aetr(sft);
		if (seq == 28)
		{
			if (sft + 2 >= sfs.aett())
			{
				return 0;
			}
			sft++;
			int high = sfs.aetr(sft);
			sft++;
			int low = sfs.aetr(sft);
			// The short cast sign-extends, so bytes FF FE give -2.
			return (short)((high << 8) | low);
		}
		// Single-byte form: 32 gives -107, 139 gives 0 and 246 gives 107.
		if (seq <= 246)
		{
			return seq - 139;
		}
		if (seq <= 250)
		{
			if (sft + 1 >= sfs.aett())
			{
				return 0;
			}
			sft++;
			int next = sfs.aetr(sft);
			// For example, 247,0 gives 108 and 250,255 gives 3*256+255+108 = 1131.
			return (seq - 247) * 256 + next + 108;
		}
		if (seq <= 254)
		{
			if (sft + 1 >= sfs.aett())
			{
				return 0;
			}
			sft++;
			int next = sfs.aetr(sft);
			// Mirrors the positive case: 251,0 gives -108 and 254,255 gives -1131.
			return -((seq - 251) * 256) - next - 108;
		}
		// Lead byte 255: the four following bytes form a big-endian 32-bit integer.
		if (sft + 4 >= sfs.aett())
		{
			return 0;
		}
		sft++;
		int b1 = sfs.aetr(sft);
		sft++;
		int b2 = sfs.aetr(sft);
		sft++;
		int b3 = sfs.aetr(sft);
		sft++;
		int b4 = sfs.aetr(sft);
		return (b1 << 24) | (b2 << 16) | (b3 << 8) | b4;
	}

	public double ReadRealOperand()
	{
		byte b = sfs.aetr(sft);
		if (b == byte.MaxValue)
		{
			if (sft + 4 >= sfs.aett())
			{
				return 0.0;
			}
			sft++;
			int b1 = sfs.aetr(sft);
			sft++;
			int b2 = sfs.aetr(sft);
			sft++;
			int b3 = sfs.aetr(sft);
			sft++;
			int b4 = sfs.aetr(sft);
			short integerPart = (short)((b1 << 8) | b2);
			int fractionPart = (b3 << 8) | b4;
			// 16.16 fixed point: bytes 00 01 80 00 give 1 + 32768/65536 = 1.5, and FF FF 80 00
			// give -1 + 0.5 = -0.5.
			return (double)integerPart + (double)fractionPart / 65536.0;
		}
		// Any lead byte other than 255 yields 0.0 without reading further.
		return 0.0;
	}

	public string ReadOperatorName()
	{
		byte b = sfs.aetr(sft);
		if (b > 31)
		{
			throw new ParseException("ERROR: Expect to see a dictionary key, but see ");
		}
		// The unlisted bytes 0, 2, 9, 13, 15, 16, 17 and 28 map to "unknown", while 12 breaks out
		// to read a second byte.
		switch (b)
		{
		case 1:
			return "op1";
		case 3:
			return "op3";
		case 4:
			return "op4";
		case 5:
			return "op5";
		case 6:
			return "op6";
		case 7:
			return "op7";
		case 8:
			return "op8";
		case 10:
			return "op10";
		case 11:
			return "op11";
		case 12:
			break;
		case 14:
			return "op14";
		case 18:
			return "op18";
		case 19:
			return "op19";
		case 20:
			return "op20";
		case 21:
			return "op21";
		case 22:
			return "op22";
		case 23:
			return "op23";
		case 24:
			return "op24";
		case 25:
			return "op25";
		case 26:
			return "op26";
		case 27:
			return "op27";
		case 29:
			return "op29";
		case 30:
			return "op30";
		case 31:
			return "op31";
		default:
			return "unknown";
		}
		// Escape byte 12 with no byte after it is reported as plain "op12".
		if (sft + 1 >= sfs.aett())
		{
			return "op12";
		}
		sft++;
		byte b2 = sfs.aetr(sft);
		switch (b2)
		{
		case 3:
			return "PaintType";
		case 4:
			return "StrokeWidth";
		case 5:
			return "PathRotation";
		case 9:
			return "PathDash";
		case 10:
			return "FontStackID";
		case 11:
			return "ALT_PathMitre";
		case 12:
			return "ALT_PathThick";
		case 14:
			return "Name";
		case 15:
			return "Position";
		case 18:
			return "FamilyBlues";
		case 20:
			return "BlueScale";
		case 21:
			return "BlueShift";
		case 22:
			return "BlueFuzz";
		case 23:
			return "StdHW";
		case 24:
			return "StdVW";
		case 26:
			return "Underline";
		case 27:
			return "ALT_PathRoundDot";
		case 28:
			return "Zero";
		case 29:
			return "LanguageGroup";
		case 30:
			return "SpaceType";
		case 34:
			return "ALT_PathMultiDot";
		case 35:
			return "ForceBoldThreshold";
		case 36:
			return "AltMMFeatureDict";
		case 37:
			return "SecondaryLanguageGroup";
		// Unlisted second bytes return an empty string rather than "unknown".
		default:
			return "";
		}
	}
}
