/*
 * Decodes single tokens of a Type 1 charstring held in evl, starting at the byte at evm.
 * ReadObjectType classifies that byte, ReadInteger decodes the operand number encoding and
 * ReadString names an operator. Only the multi-byte forms advance evm, by pre-incrementing before
 * each extra byte. When too few bytes remain before evl.pym(), they return 0 or a fallback string
 * instead of reading further.
 */
using LanvoDex.General;
using LanvoDex.General.Paper.Font.PostScript.Objects;
using LanvoDex.Texts;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Annotations;

internal class CharStringReader : CharStringBase
{
	public CharStringReader(FontDataStream data) : base(data)
	{
	}

	public PSObjectTypeEnum ReadObjectType()
	{
		byte b0 = this.evl.pyk(this.evm);
		// Bytes 0 to 31 are operator codes in this encoding, so they are reported as Name; any
		// other byte starts a number.
		if( b0 < 32 ) return PSObjectTypeEnum.Name;
		return PSObjectTypeEnum.Int; 
	}

	public int ReadInteger()
	{
		byte b0 = this.evl.pyk(this.evm);

		if (b0 <= 31)
		{
			throw new FontFormatException(Pdf3DActivation.b("", 0));
		}

		if (b0 <= 246)
		{
			// One-byte form: 139 gives 0, 32 gives -107 and 246 gives 107.
			return b0 - 139;
		}

		if (b0 <= 250)
		{
			if (this.evm + 1 >= this.evl.pym())
			{
				return 0;
			}
			// Two-byte positive form: 248 followed by 10 gives 1 * 256 + 10 + 108 = 374, covering
			// 108 to 1131.
			return (b0 - 247)*256 + this.evl.pyk(++this.evm) + 108;
		}

		if (b0 <= 254)
		{
			if (this.evm + 1 >= this.evl.pym())
			{
				return 0;
			}
			// Mirror of the positive form: 251 followed by 0 gives -108, covering -108 to -1131.
			return -((b0 - 251)*256) - this.evl.pyk(++this.evm) - 108;
		}

		if (this.evm + 4 >= this.evl.pym())
		{
			return 0;
		}
		// Byte 255 is followed by four bytes that form a big-endian 32-bit signed value.
		return (this.evl.pyk(++this.evm) << 24) | (this.evl.pyk(++this.evm) << 16) | (this.evl.pyk(++this.evm) << 8) | this.evl.pyk(++this.evm);
	}
	
	public double ReadReal()
	{
		return 0;	
	}

	public string ReadString()
	{
		byte b1 = this.evl.pyk(this.evm);
		if (b1 > 31)
		{
			throw new FontFormatException(Pdf3DActivation.b("", 6));
		}
		switch (b1)
		{
			case 1: return "HSTEM";	
			case 3: return "VSTEM";	
			case 4: return "VMOVETO";	
			case 5: return "RLINETO";	
			case 6: return "HLINETO";	
			case 7: return "VLINETO";	
			case 8: return "RRCURVETO";	
			case 9: return "CLOSEPATH";	
			case 10: return "CALLSUBR";	
			case 11: return "RETURN";	

			// Byte 12 is an escape, and the following byte selects the operator; unlisted second
			// bytes give RESERVED rather than the single-byte default.
			case 12: 
				if (this.evm + 1 >= this.evl.pym())
				{
					return Pdf3DActivation.b("", 6);
				}
				switch (this.evl.pyk(++this.evm))
				{
					case 0: return "DOTSECTION";	
					case 1: return "VSTEM3";	
					case 2: return "HSTEM3";	
					case 6: return "SEAC";	
					case 7: return "SBW";	
					case 33: return "SETCURRENTPOINT";	
					case 12: return "DIV";	
					case 16: return "CALLOTHERSUBR";	
					case 17: return "POP";	
					default: return "RESERVED";	
				}	

			case 13: return "HSBW";	
			case 14: return "ENDCHAR";	
			case 21: return "RMOVETO";	
			case 22: return "HMOVETO";	
			case 30: return "VHCURVETO";	
			case 31: return "HVCURVETO";	
			default: return "(reserved)";	
		}
	}
}
