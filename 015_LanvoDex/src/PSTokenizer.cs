/*
 * Decodes a byte stream in charstring form by looking at the byte at position koz in koy: values 0
 * to 31 are operators and larger ones start numbers. GetTokenType classifies the current byte, and
 * the caller then picks ReadInteger or ReadCommand, each of which leaves koz on the last byte it
 * consumed.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class PSTokenizer : spr⃗
{
	public PSTokenizer(ByteArrayStream stream) : base(stream)
	{
	}
	/// <summary>
	/// A byte of 31 or less marks an operator; anything higher starts a number.
	/// </summary>
	public PSObjectTypeEnum GetTokenType()
	{
		byte current = koy.ᜀ(koz);
		if(current <= 31)
		{
			return PSObjectTypeEnum.Name;
		}
		return PSObjectTypeEnum.Int;
	}
	/// <summary>
	/// One-byte numbers cover -107 to 107, and 139 gives 0. Bytes 247 to 250 and 251 to 254 take a
	/// second byte for 108 to 1131 in either sign, so 247 then 0 gives 108 and 251 then 0 gives
	/// -108. Byte 255 is followed by a big-endian 32-bit value.
	/// </summary>
	public int ReadInteger()
	{
		int key = 11;
		byte current = koy.ᜀ(koz);
		if(current <= 31)
		{
			throw new ajy(PdfNamedAction.b("",key));
		}
		if(current <= 246)
		{
			return current-139;
		}
		if(current <= 250)
		{
			// When too few bytes are left, the number reads as 0 and koz does not move.
			if(koz + 1 >= koy.ᜂ())
			{
				return 0;
			}
			koz = koz+1;
			int next = koy.ᜀ(koz);
			return (current-247)*256+next+108;
		}
		if(current <= 254)
		{
			if(koz + 1 >= koy.ᜂ())
			{
				return 0;
			}
			koz = koz+1;
			int next = koy.ᜀ(koz);
			return -((current-251)*256)-next-108;
		}
		if(koz + 4 >= koy.ᜂ())
		{
			return 0;
		}
		koz = koz+1;
		int first = koy.ᜀ(koz);
		koz = koz+1;
		int second = koy.ᜀ(koz);
		koz = koz+1;
		int third = koy.ᜀ(koz);
		koz = koz+1;
		int fourth = koy.ᜀ(koz);
		return first<<24|second<<16|third<<8|fourth;
	}
	public double ReadReal()
	{
		return 0d;
	}
	public string ReadCommand()
	{
		int key = 1;
		byte current = koy.ᜀ(koz);
		// Number bytes are rejected here, so GetTokenType should be checked first.
		if(current > 31)
		{
			throw new ajy(PdfNamedAction.b("",key));
		}
		switch(current)
		{
		case 1:
			return PdfNamedAction.b("",key);
		case 3:
			return PdfNamedAction.b("",key);
		case 4:
			return PdfNamedAction.b("",key);
		case 5:
			return PdfNamedAction.b("",key);
		case 6:
			return PdfNamedAction.b("",key);
		case 7:
			return PdfNamedAction.b("",key);
		case 8:
			return PdfNamedAction.b("",key);
		case 9:
			return PdfNamedAction.b("",key);
		case 10:
			return PdfNamedAction.b("",key);
		case 11:
			return PdfNamedAction.b("",key);
		// Byte 12 is an escape: the following byte selects the operator and koz moves onto it, but
		// with no byte left koz stays put.
		case 12:
		{
			if(koz + 1 >= koy.ᜂ())
			{
				return PdfNamedAction.b("",key);
			}
			koz++;
			int escaped = koy.ᜀ(koz);
			switch(escaped)
			{
			case 0:
				return PdfNamedAction.b("",key);
			case 1:
				return PdfNamedAction.b("",key);
			case 2:
				return PdfNamedAction.b("",key);
			case 6:
				return PdfNamedAction.b("",key);
			case 7:
				return PdfNamedAction.b("",key);
			case 12:
				return PdfNamedAction.b("",key);
			case 16:
				return PdfNamedAction.b("",key);
			case 17:
				return PdfNamedAction.b("",key);
			case 33:
				return PdfNamedAction.b("",key);
			default:
				return PdfNamedAction.b("",key);
			}
		}
		case 13:
			return PdfNamedAction.b("",key);
		case 14:
			return PdfNamedAction.b("",key);
		case 21:
			return PdfNamedAction.b("",key);
		case 22:
			return PdfNamedAction.b("",key);
		case 30:
			return PdfNamedAction.b("",key);
		case 31:
			return PdfNamedAction.b("",key);
		default:
			return PdfNamedAction.b("",key);
		}
	}
}
