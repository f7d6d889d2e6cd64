using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class Sprm : SerializableBase
{
	private bool extendedFlag;

	private short operand;

	private SgcType sprmKind;

	private SpraType operandType;

	internal bool GetExtendedFlag()
	{
		return extendedFlag;
	}

	internal void SetExtendedFlag(bool value)
	{
		extendedFlag = value;
	}

	internal short GetOperand()
	{
		return operand;
	}

	internal void SetOperand(short value)
	{
		operand = value;
	}

	internal SgcType GetSprmKind()
	{
		return sprmKind;
	}

	internal void SetSprmKind(SgcType value)
	{
		sprmKind = value;
	}

	internal SpraType GetOperandType()
	{
		return operandType;
	}

	internal void SetOperandType(SpraType value)
	{
		operandType = value;
	}

	public Sprm(int value)
	{
		UnpackFlags(value);
	}

	public Sprm()
	{
	}

	public override string ToString()
	{
		int key = 3;
		return string.Format(LanvoDex.Actions.PdfNamedAction.b("﻿륋됍醏쩑ꡓ읕쩗﹙읛쩝矟\ue21b鍡袣氥읦墩繫\ue72d袯ﵱ耳쩵黷\ue739\ue73b\ue73d", key), (SprmEnum)PackFlags());
	}

	protected override void ReadContent(BinaryReader reader)
	{
		int value = BinaryHelper.ReadUInt16Value(reader);
		UnpackFlags(value);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(PackFlags());
	}

	private void UnpackFlags(int value)
	{
		SetOperand((short)(value & 0x1FF));
		SetExtendedFlag((value & 0x200) == 512);
		SetSprmKind((SgcType)((value >> 10) & 7));
		SetOperandType((SpraType)((value >> 13) & 7));
	}

	public int PackFlags()
	{
		int flags = ((int)GetOperandType() << 13) | ((int)GetSprmKind() << 10);
		if (!GetExtendedFlag())
		{
			return flags | 0 | GetOperand();
		}
		return flags | 0x200 | GetOperand();
	}

	internal static Sprm2 CreateFromBytes(SprmEnum sprm, byte[] operandBytes)
	{
		Sprm2 result = new Sprm2();
		result.SetDescriptor(new Sprm((int)sprm));
		result.SetOperandBytes(operandBytes);
		return result;
	}

	private static int ClampOperand(SprmEnum sprm, int value)
	{
		switch (sprm)
		{
		case SprmEnum.sprmCHps:
			if (value < 2)
			{
				value = 2;
			}
			else if (value > 3276)
			{
				value = 3276;
			}
			break;
		case SprmEnum.sprmPDxaAbs:
		case SprmEnum.sprmPDyaAbs:
			if (value < -31679)
			{
				value = -31679;
			}
			else if (value > 31681)
			{
				value = 31681;
			}
			break;
		case SprmEnum.sprmPDyaBefore:
		case SprmEnum.sprmPDyaAfter:
			if (value < 0)
			{
				value = 0;
			}
			else if (value > 31680)
			{
				value = 31680;
			}
			break;
		}
		return value;
	}

	internal static Sprm2 CreateFromShort(SprmEnum sprm, short value)
	{
		value = (short)ClampOperand(sprm, value);
		Sprm2 result = new Sprm2();
		result.SetDescriptor(new Sprm((int)sprm));
		result.SetOperandBytes(BinaryHelper.ToInt16Bytes(value));
		return result;
	}

	internal static Sprm2 CreateFromInt(SprmEnum sprm, int value)
	{
		value = ClampOperand(sprm, value);
		Sprm2 result = new Sprm2();
		result.SetDescriptor(new Sprm((int)sprm));
		result.SetOperandBytes(BinaryHelper.SingleToBytes((float)value));
		return result;
	}
}
