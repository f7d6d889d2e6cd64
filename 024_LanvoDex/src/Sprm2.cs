/*
 * Splits an integer code into fields and packs them back: bits 0–8 are the operand, bit 9 the
 * special flag, bits 10–12 the group and bits 13–15 the operand size. ReadPayload and the int
 * constructor go through Decode, and WritePayload goes through Encode. The static Build overloads
 * wrap a code and its operand bytes in a Sprm, clamping numeric operands for some codes first.
 */
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class Sprm2 : RecordBase
{
	internal bool IsSpecial()
	{
		return zlr;
	}

	internal void IsSpecial(bool A_0)
	{
		zlr = A_0;
	}

	internal short Operand()
	{
		return zls;
	}

	internal void Operand(short A_0)
	{
		zls = A_0;
	}

	internal SgcType Group()
	{
		return zlt;
	}

	internal void Group(SgcType A_0)
	{
		zlt = A_0;
	}

	internal SpraType OperandSize()
	{
		return zlu;
	}

	internal void OperandSize(SpraType A_0)
	{
		zlu = A_0;
	}

	public Sprm2(int A_0)
	{
		Decode(A_0);
	}

	public Sprm2()
	{
	}

	public override string Describe()
	{
		int key = 0;
		return string.Format(PdfNamedAction.b("", key), (object)(SprmEnum)Encode());
	}

	protected override void ReadPayload(BinaryReader A_0)
	{
		int arg = BinaryHelper.hxq(A_0);
		Decode(arg);
	}

	protected override void WritePayload(BinaryWriter A_0)
	{
		// Writes the encoded code as a full four-byte int.
		A_0.Write(Encode());
	}

	private void Decode(int A_0)
	{
		// Example: 0x4A43 gives operand 0x43, special true, group 2 and operand size 2, and Encode
		// rebuilds 0x4A43. Bits above 15 are dropped.
		Operand((short)(A_0 & 0x1FF));
		IsSpecial((A_0 & 0x200) == 512);
		Group((SgcType)((A_0 >> 10) & 7));
		OperandSize((SpraType)((A_0 >> 13) & 7));
	}

	public int Encode()
	{
		int bits = (int)OperandSize() << 13 | (int)Group() << 10;
		int special = IsSpecial() ? 512 : 0;
		return bits | special | Operand();
	}

	internal static Sprm Build(SprmEnum A_0, byte[] A_1)
	{
		Sprm result = new Sprm();
		result.Operand(new Sprm2((int)A_0));
		result.OperandData(A_1);
		return result;
	}

	/// <summary>
	/// Limits operands for a few codes. For example, sprmCHps turns 5000 into 3276 and 1 into 2.
	/// Other codes pass through unchanged.
	/// </summary>
	private static int ClampOperand(SprmEnum A_0, int A_1)
	{
		if (A_0 == SprmEnum.sprmCHps)
		{
			if (A_1 < 2)
			{
				A_1 = 2;
			}
			else if (A_1 > 3276)
			{
				A_1 = 3276;
			}
		}
		else if (A_0 == SprmEnum.sprmPDxaAbs || A_0 == SprmEnum.sprmPDyaAbs)
		{
			if (A_1 < -31679)
			{
				A_1 = -31679;
			}
			else if (A_1 > 31681)
			{
				A_1 = 31681;
			}
		}
		else if (A_0 == SprmEnum.sprmPDyaBefore || A_0 == SprmEnum.sprmPDyaAfter)
		{
			if (A_1 < 0)
			{
				A_1 = 0;
			}
			else if (A_1 > 31680)
			{
				A_1 = 31680;
			}
		}
		return A_1;
	}

	internal static Sprm Build(SprmEnum A_0, short A_1)
	{
		// Every clamp bound lies within short range, so the cast back cannot overflow.
		A_1 = (short)ClampOperand(A_0, (int)A_1);
		Sprm result = new Sprm();
		result.Operand(new Sprm2((int)A_0));
		result.OperandData(BinaryHelper.hxo(A_1));
		return result;
	}

	internal static Sprm Build(SprmEnum A_0, int A_1)
	{
		A_1 = ClampOperand(A_0, A_1);
		Sprm result = new Sprm();
		result.Operand(new Sprm2((int)A_0));
		// The clamped int is converted to float before hxo produces the operand bytes.
		result.OperandData(BinaryHelper.hxo((float)A_1));
		return result;
	}
}
