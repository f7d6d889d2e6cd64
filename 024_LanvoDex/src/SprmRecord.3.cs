/*
 * Splits an int code into four parts and rebuilds it: the low nine bits are Operand, bit 9 is
 * Flag, bits 10 to 12 are Category and bits 13 to 15 are Kind. The int constructor and ReadBody
 * split a value, while GetPacked and WriteBody rebuild it. The static factories wrap such a code
 * and its operand bytes in a SprmOperation, clamping some operand values first.
 */
using System.IO;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class SprmRecord : RecordBase2
{
	private bool flag;

	private short operand;

	private SprmRecord.SgcType category;

	private SprmRecord.SpraType kind;

	internal bool Flag
	{
		get
		{
			return flag;
		}
		set
		{
			flag = value;
		}
	}

	internal short Operand
	{
		get
		{
			return operand;
		}
		set
		{
			operand = value;
		}
	}

	internal SprmRecord.SgcType Category
	{
		get
		{
			return category;
		}
		set
		{
			category = value;
		}
	}

	internal SprmRecord.SpraType Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	public SprmRecord(int value)
	{
		SetPacked(value);
	}

	public SprmRecord()
	{
	}

	public override string Describe()
	{
		int messageId = 19;
		return string.Format(Pdf3DActivation.b("", messageId), (SprmEnum)GetPacked());
	}

	protected override void ReadBody(BinaryReader reader)
	{
		int value = BinaryHelper.ddd(reader);
		SetPacked(value);
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		writer.Write(GetPacked());
	}

	private void SetPacked(int value)
	{
		// For example 10757 gives Operand 5, Flag true, Category 2 and Kind 1; bits above 15 are
		// dropped, so GetPacked returns the input only when it fits in 16 bits.
		Operand = (short)(value & 511);
		Flag = (value & 512) == 512;
		Category = (SprmRecord.SgcType)(value >> 10 & 7);
		Kind = (SprmRecord.SpraType)(value >> 13 & 7);
	}

	public int GetPacked()
	{
		int packed = (int)Kind << 13 | (int)Category << 10;
		int flagBit = Flag ? 512 : 0;
		return packed | flagBit | Operand;
	}

	internal static SprmOperation Create(SprmEnum sprm, byte[] data)
	{
		SprmOperation operation = new SprmOperation();
		operation.SetDescriptor(new SprmRecord((int)sprm));
		operation.SetOperandData(data);
		return operation;
	}

	private static int ClampOperand(SprmEnum sprm, int value)
	{
		// sprmCHps is held to 2..3276, sprmPDxaAbs and sprmPDyaAbs to -31679..31681, and
		// sprmPDyaBefore and sprmPDyaAfter to 0..31680; any other code passes unchanged. For
		// example 5000 for sprmCHps becomes 3276.
		if (sprm == SprmEnum.sprmCHps)
		{
			if (value < 2)
			{
				return 2;
			}
			if (value > 3276)
			{
				return 3276;
			}
			return value;
		}
		switch (sprm)
		{
		case SprmEnum.sprmPDxaAbs:
		case SprmEnum.sprmPDyaAbs:
			if (value < -31679)
			{
				return -31679;
			}
			if (value > 31681)
			{
				return 31681;
			}
			return value;
		case SprmEnum.sprmPDyaBefore:
		case SprmEnum.sprmPDyaAfter:
			if (value < 0)
			{
				return 0;
			}
			if (value > 31680)
			{
				return 31680;
			}
			return value;
		}
		return value;
	}

	internal static SprmOperation CreateFromShort(SprmEnum sprm, short value)
	{
		// All of ClampOperand's bounds fit in a short, so casting back keeps the clamped value.
		value = (short)ClampOperand(sprm, value);
		SprmOperation operation = new SprmOperation();
		operation.SetDescriptor(new SprmRecord((int)sprm));
		operation.SetOperandData(BinaryHelper.ddb(value));
		return operation;
	}

	internal static SprmOperation CreateFromInt(SprmEnum sprm, int value)
	{
		value = ClampOperand(sprm, value);
		SprmOperation operation = new SprmOperation();
		operation.SetDescriptor(new SprmRecord((int)sprm));
		// The clamped int is converted to float, so the float overload of BinaryHelper.ddb is the
		// one called.
		operation.SetOperandData(BinaryHelper.ddb((float)value));
		return operation;
	}
}
