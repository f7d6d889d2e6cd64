/*
 * Holds one sprm as a SprmDescriptor plus its raw operand bytes, with opcode holding how many
 * length-prefix bytes the operand array includes (0, 1 or 2). Read gets the descriptor and picks
 * the operand length from its type. For variable types it peeks the length prefix and rewinds, so
 * the prefix is copied into the operand. Write emits the code and then the operand, adding a
 * separate length only when the operand holds none; Equals compares the code and the operand
 * bytes.
 */
using System.IO;

using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class SprmRecord : RecordBase
{
	public short GetOpcode()
	{
		return opcode;
	}

	public void SetOpcode(short A_0)
	{
		this.opcode = A_0;
	}

	public byte[] GetOperand()
	{
		return operand;
	}

	public void SetOperand(byte[] A_0)
	{
		this.operand = A_0;
	}

	public SprmDescriptor GetSprm()
	{
		return sprm;
	}

	/// <summary>
	/// Sets opcode to 0 for fixed-size types, 1 for variable types and 2 for sprmTDefTable, which
	/// matches the prefix width Read uses.
	/// </summary>
	public void SetSprm(SprmDescriptor A_0)
	{
		sprm = A_0;
		SetOpcode((short)0);
		if (sprm.GetSpraType() != SprmDescriptor.SpraType.Variable)
		{
			return;
		}
		SetOpcode((short)1);
		SprmEnum sprmEnum = (SprmEnum)sprm.GetCode();
		if (sprmEnum == SprmEnum.sprmPChgTabs)
		{
			SetOpcode((short)1);
			return;
		}
		if (sprmEnum == SprmEnum.sprmTDefTable)
		{
			SetOpcode((short)2);
		}
	}

	internal SprmRecord()
	{
		this.sprm = new SprmDescriptor();
		this.SetSprm(new SprmDescriptor());
		this.operand = null;
		this.opcode = 0;
	}

	internal byte[] GetPayload()
	{
		return GetOperand();
	}

	internal void SetPayload(byte[] A_0)
	{
		SetOperand(A_0);
	}

	/// <summary>
	/// Operand length plus 2; this throws NullReferenceException while the operand is null.
	/// </summary>
	internal short GetSize()
	{
		return (short)(GetOperand().Length + 2);
	}

	protected override void Read(BinaryReader A_0)
	{
		GetSprm().ReadFrom(A_0);
		SprmDescriptor.SpraType spraType = GetSprm().GetSpraType();
		switch (spraType)
		{
		case SprmDescriptor.SpraType.Byte1:
		case SprmDescriptor.SpraType.ToggleOperand:
			operandLength = 1;
			break;
		case SprmDescriptor.SpraType.Byte2:
		case SprmDescriptor.SpraType.Byte24:
		case SprmDescriptor.SpraType.Byte25:
			operandLength = 2;
			break;
		case SprmDescriptor.SpraType.Byte4:
			operandLength = 4;
			break;
		case SprmDescriptor.SpraType.Byte3:
			operandLength = 3;
			break;
		case SprmDescriptor.SpraType.Variable:
		{
			SprmEnum sprmEnum = (SprmEnum)GetSprm().GetCode();
			switch (sprmEnum)
			{
			case SprmEnum.sprmTDefTable:
				// The 16-bit prefix is rewound and kept in the operand: a prefix of 10 gives
				// operandLength 9, so 9 + 2 = 11 bytes are read, prefix included.
				operandLength = BinaryHelper.ReadUInt16(A_0) - 1;
				A_0.BaseStream.Position -= 2L;
				SetOpcode((short)2);
				break;
			case SprmEnum.sprmPChgTabs:
			case SprmEnum.sprmPTIstdInfo:
			case SprmEnum.sprmTTableBorders80:
			case SprmEnum.sprmTTableBorders:
			case SprmEnum.sprmTBrcTopCv:
			case SprmEnum.sprmTBrcLeftCv:
			case SprmEnum.sprmTBrcBottomCv:
			case SprmEnum.sprmTBrcRightCv:
			case SprmEnum.sprmTCellPaddingDefault:
			case SprmEnum.sprmTDefTableShdRaw:
				// One-byte prefix, rewound: a prefix of 5 makes the final read take 6 bytes, the
				// prefix plus 5 data bytes. Rewinding needs a seekable stream.
				operandLength = BinaryHelper.ReadUInt8(A_0);
				A_0.BaseStream.Position -= 1L;
				SetOpcode((short)1);
				break;
			default:
				operandLength = A_0.ReadByte();
				A_0.BaseStream.Position -= 1L;
				SetOpcode((short)1);
				break;
			}
			break;
		}
		}
		// For fixed types opcode is not set in Read, so the count adds whatever opcode already
		// holds.
		SetOperand(A_0.ReadBytes(operandLength + GetOpcode()));
	}

	protected override void Write(BinaryWriter A_0)
	{
		SprmEnum prm = (SprmEnum)GetSprm().GetCode();
		BinaryHelper.Write(A_0, (int)prm);
		SprmDescriptor.SpraType spraType = GetSprm().GetSpraType();
		if (spraType == SprmDescriptor.SpraType.Variable)
		{
			// These sprms keep their length prefix inside the operand, so nothing extra is
			// written.
			switch (prm)
			{
			case SprmEnum.sprmTDefTable:
			case SprmEnum.sprmPChgTabs:
			case SprmEnum.sprmPTIstdInfo:
			case SprmEnum.sprmTTableBorders80:
			case SprmEnum.sprmTTableBorders:
			case SprmEnum.sprmTBrcTopCv:
			case SprmEnum.sprmTBrcLeftCv:
			case SprmEnum.sprmTBrcBottomCv:
			case SprmEnum.sprmTBrcRightCv:
			case SprmEnum.sprmTCellPaddingDefault:
			case SprmEnum.sprmTDefTableShdRaw:
				break;
			default:
				if (GetOpcode() == 0)
				{
					// With no prefix stored (opcode 0), the operand length is written ahead of the
					// bytes.
					BinaryHelper.Write(A_0, GetSize() - 2);
				}
				break;
			}
		}
		if (GetOperand() != null)
		{
			A_0.Write(GetOperand());
		}
	}

	/// <summary>
	/// Opcode and the other descriptor details are ignored. Two null operands count as equal, and a
	/// single null operand as unequal.
	/// </summary>
	public override bool Equals(object A_0)
	{
		SprmRecord other = A_0 as SprmRecord;
		if (other == null)
		{
			return false;
		}
		if (GetSprm().GetCode() != other.GetSprm().GetCode())
		{
			return false;
		}
		if (GetOperand() == null || other.GetOperand() == null)
		{
			return GetOperand() == null && other.GetOperand() == null;
		}
		if (GetOperand().Length != other.GetOperand().Length)
		{
			return false;
		}
		for (int i = 0; i < GetOperand().Length; i++)
		{
			if (GetOperand()[i] != other.GetOperand()[i])
			{
				return false;
			}
		}
		return true;
	}
}
