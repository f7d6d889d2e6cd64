/*
 * Reads and writes one Sprm: a descriptor carrying the code and operand type, then an operand
 * sized by that type. Opcode counts the length-prefix bytes kept at the start of Operand: 0 for
 * fixed-size operands, 1 for variable ones with a one-byte prefix, 2 for sprmTDefTable. Read sets
 * it while parsing and Write checks it to decide whether a prefix must still be emitted.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class Sprm : RecordBase
{
	private short opcode;

	private byte[] operand;

	private int operandLength;

	private SprmDescriptor descriptor;

	public short Opcode
	{
		get
		{
			return this.opcode;
		}
		set
		{
			this.opcode = value;
		}
	}

	public byte[] Operand
	{
		get
		{
			return this.operand;
		}
		set
		{
			this.operand = value;
		}
	}

	public SprmDescriptor Descriptor
	{
		get
		{
			return this.descriptor;
		}
		set
		{
			this.descriptor = value;
			// Replacing the descriptor recomputes Opcode from its operand type, with the same 0, 1
			// or 2 counts that Read assigns.
			this.Opcode = 0;
			if (this.descriptor.OperandType != SprmDescriptor.SpraType.Variable)
			{
				return;
			}
			this.Opcode = 1;
			SprmEnum code = (SprmEnum)this.descriptor.Code;
			if (code == SprmEnum.sprmTDefTable)
			{
				this.Opcode = 2;
			}
		}
	}

	internal Sprm()
	{
		this.descriptor = new SprmDescriptor();
		this.Descriptor = new SprmDescriptor();
		this.operand = null;
		this.opcode = 0;
	}

	internal byte[] OperandData
	{
		get
		{
			return this.Operand;
		}
		set
		{
			this.Operand = value;
		}
	}

	internal short Size
	{
		get
		{
			// Adds two bytes to the operand length, and needs Operand to be non-null.
			return (short)(this.Operand.Length + 2);
		}
	}

	protected override void Read(BinaryReader A_0)
	{
		this.Descriptor.ReadFrom(A_0);
		// Fixed-size types leave Opcode untouched, so on a fresh instance it stays 0 and Operand
		// holds only the operand bytes.
		switch (this.Descriptor.OperandType)
		{
		case SprmDescriptor.SpraType.ToggleOperand:
		case SprmDescriptor.SpraType.Byte1:
			this.operandLength = 1;
			break;
		case SprmDescriptor.SpraType.Byte2:
		case SprmDescriptor.SpraType.Byte24:
		case SprmDescriptor.SpraType.Byte25:
			this.operandLength = 2;
			break;
		case SprmDescriptor.SpraType.Byte4:
			this.operandLength = 4;
			break;
		case SprmDescriptor.SpraType.Byte3:
			this.operandLength = 3;
			break;
		case SprmDescriptor.SpraType.Variable:
			SprmEnum sprmEnum = (SprmEnum)this.Descriptor.Code;
			switch (sprmEnum)
			{
			case SprmEnum.sprmTDefTable:
				// The stream steps back two bytes so the prefix stays in Operand; with a prefix of
				// 10, operandLength is 9 and 9 + 2 = 11 bytes are read.
				this.operandLength = BinaryHelper.ReadUInt16(A_0) - 1;
				A_0.BaseStream.Position -= 2L;
				this.Opcode = 2;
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
				this.operandLength = BinaryHelper.ReadSize(A_0);
				A_0.BaseStream.Position -= 1L;
				this.Opcode = 1;
				break;
			default:
				// The stream steps back over the length byte, and Opcode 1 makes ReadBytes include
				// it, so a length byte of 5 reads 6 bytes.
				this.operandLength = (int)A_0.ReadByte();
				A_0.BaseStream.Position -= 1L;
				this.Opcode = 1;
				break;
			}
			break;
		}
		this.Operand = A_0.ReadBytes(this.operandLength + (int)this.Opcode);
	}

	protected override void Write(BinaryWriter A_0)
	{
		SprmEnum sprmEnum = (SprmEnum)this.Descriptor.Code;
		BinaryHelper.Write(A_0, (int)sprmEnum);
		SprmDescriptor.SpraType operandType = this.Descriptor.OperandType;
		if (operandType == SprmDescriptor.SpraType.Variable)
		{
			switch (sprmEnum)
			{
			case SprmEnum.sprmTDefTable:
			case SprmEnum.sprmPChgTabs:
			case SprmEnum.sprmTTableBorders80:
			case SprmEnum.sprmTTableBorders:
			case SprmEnum.sprmTBrcLeftCv:
			case SprmEnum.sprmTBrcTopCv:
			case SprmEnum.sprmTBrcRightCv:
			case SprmEnum.sprmTBrcBottomCv:
			case SprmEnum.sprmTCellPaddingDefault:
			case SprmEnum.sprmTDefTableShdRaw:
			case SprmEnum.sprmPTIstdInfo:
				break;
			default:
				// Only an operand without its own prefix gets one written here, holding
				// Operand.Length.
				if (this.Opcode == 0)
				{
					BinaryHelper.Write(A_0, this.Size - 2);
				}
				break;
			}
		}
		if (this.Operand != null)
		{
			A_0.Write(this.Operand);
		}
	}

	public override bool Equals(object A_0)
	{
		// Matches on descriptor code and operand bytes only; Opcode is not compared, and two null
		// operands count as equal.
		Sprm other = A_0 as Sprm;
		if (other == null)
		{
			return false;
		}
		if (this.Descriptor.Code != other.Descriptor.Code)
		{
			return false;
		}
		if (this.Operand == null || other.Operand == null)
		{
			if (this.Operand != null)
			{
				return false;
			}
			return other.Operand == null;
		}
		if (this.Operand.Length != other.Operand.Length)
		{
			return false;
		}
		for (int num = 0; num < this.Operand.Length; num++)
		{
			if (this.Operand[num] != other.Operand[num])
			{
				return false;
			}
		}
		return true;
	}
}
