/*
 * Packs and unpacks an operation code held in the low 16 bits of an int: bits 0–8 hold Value, bit
 * 9 Flag, bits 10–12 Category and bits 13–15 OperandType. Decode splits an int into these fields
 * and Encode rebuilds it, and Read and Write both go through them. The static factories build a
 * PropertyReader from an operation code plus an operand, clamping some operands to fixed ranges
 * first.
 */
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class SprmOperation : RecordBase
{
	private bool flag;

	private short operationValue;

	private SgcType category;

	private SpraType operandType;

	public int Encode()
	{
		// Value is not masked here, so it must stay within 0..511 to keep clear of the flag and
		// category bits. Example: operand type 2, category 2, flag set and value 67 give 16384 |
		// 2048 | 512 | 67 = 19011.
		int num = (int)OperandType() << 13 | (int)Category() << 10;
		int flagBit;
		if (!Flag())
		{
			flagBit = 0;
		}
		else
		{
			flagBit = 512;
		}
		return num | flagBit | Value();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Flag()
	{
		return flag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFlag(bool A_0)
	{
		flag = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short Value()
	{
		return operationValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetValue(short A_0)
	{
		operationValue = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SgcType Category()
	{
		return category;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCategory(SgcType A_0)
	{
		category = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpraType OperandType()
	{
		return operandType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOperandType(SpraType A_0)
	{
		operandType = A_0;
	}

	public SprmOperation(int A_0)
	{
		Decode(A_0);
	}

	public SprmOperation()
	{
	}

	public override string ToString()
	{
		int num = 17;
		return string.Format(PdfNamedAction.b("鹵탳싋켕", num), (object)(SprmEnum)Encode());
	}

	protected override void Read(BinaryReader A_0)
	{
		int num = BinaryHelper.hyo(A_0);
		Decode(num);
	}

	protected override void Write(BinaryWriter A_0)
	{
		// BinaryWriter.Write(int) emits four bytes, and Read takes its int back through
		// BinaryHelper.hyo.
		A_0.Write(Encode());
	}

	private void Decode(int A_0)
	{
		SetValue((short)(A_0 & 0x1FF));
		SetFlag((A_0 & 0x200) == 512);
		SetCategory((SgcType)((A_0 >> 10) & 7));
		SetOperandType((SpraType)((A_0 >> 13) & 7));
	}

	internal static PropertyReader CreateFromBytes(SprmEnum A_0, byte[] A_1)
	{
		PropertyReader propertyReader = new PropertyReader();
		propertyReader.anpx(new SprmOperation((int)A_0));
		propertyReader.anpx(A_1);
		return propertyReader;
	}

	/// <summary>
	/// Limits the operand to a fixed range for five operation codes and leaves it unchanged for any
	/// other code. For sprmCHps, 5000 becomes 3276 and 1 becomes 2.
	/// </summary>
	private static int ClampOperand(SprmEnum A_0, int A_1)
	{
		switch (A_0)
		{
		case SprmEnum.sprmCHps:
			if (A_1 < 2)
			{
				return 2;
			}
			if (A_1 > 3276)
			{
				return 3276;
			}
			return A_1;
		case SprmEnum.sprmPDxaAbs:
		case SprmEnum.sprmPDyaAbs:
			if (A_1 < -31679)
			{
				return -31679;
			}
			if (A_1 > 31681)
			{
				return 31681;
			}
			return A_1;
		case SprmEnum.sprmPDyaBefore:
		case SprmEnum.sprmPDyaAfter:
			if (A_1 < 0)
			{
				return 0;
			}
			if (A_1 > 31680)
			{
				return 31680;
			}
			return A_1;
		}
		return A_1;
	}

	internal static PropertyReader CreateFromShort(SprmEnum A_0, short A_1)
	{
		// Every clamp range fits in a short, so casting the result back cannot overflow.
		A_1 = (short)ClampOperand(A_0, A_1);
		PropertyReader propertyReader = new PropertyReader();
		propertyReader.anpx(new SprmOperation((int)A_0));
		propertyReader.anpx(BinaryHelper.hym(A_1));
		return propertyReader;
	}

	internal static PropertyReader CreateFromInt(SprmEnum A_0, int A_1)
	{
		A_1 = ClampOperand(A_0, A_1);
		PropertyReader propertyReader = new PropertyReader();
		propertyReader.anpx(new SprmOperation((int)A_0));
		// The clamped int is converted to float before it is passed to BinaryHelper.hym.
		propertyReader.anpx(BinaryHelper.hym((float)A_1));
		return propertyReader;
	}
}
