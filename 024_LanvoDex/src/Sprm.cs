/*
 * Holds one modifier as a Sprm2 operand plus its raw operand bytes. ReadFrom lets the operand read
 * its own header and takes the operand length from zlz(). For variable kinds it steps back over
 * the length prefix so OperandBytes keeps it, and Opcode records how many prefix bytes
 * OperandBytes carries (0, 1 or 2). WriteTo writes the Encode() value and adds a length prefix
 * only when the bytes carry none. Equals compares the Encode() value and the bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class Sprm : RecordBase
{
	private short opcode;

	private byte[] operandBytes;

	private int operandLength;

	private Sprm2 operand;

	public short Opcode
	{
		get
		{
			return opcode;
		}
		set
		{
			opcode = value;
		}
	}

	public byte[] OperandBytes
	{
		get
		{
			return operandBytes;
		}
		set
		{
			operandBytes = value;
		}
	}

	public Sprm2 Operand
	{
		get
		{
			return operand;
		}
		set
		{
			operand = value;
			// Opcode is recomputed from the new operand: 0 for fixed kinds, 1 for variable kinds
			// and 2 for sprmTDefTable. The value must be non-null because zlz() is called on it.
			Opcode = 0;
			if (operand.zlz() == Sprm2.SpraType.Variable)
			{
				Opcode = 1;
				SprmEnum sprm = (SprmEnum)operand.Encode();
				if (sprm == SprmEnum.sprmPChgTabs)
				{
					Opcode = 1;
				}
				else if (sprm == SprmEnum.sprmTDefTable)
				{
					Opcode = 2;
				}
			}
		}
	}

	internal Sprm()
	{
		operand = new Sprm2();
		Operand = new Sprm2();
		operandBytes = null;
		// The Operand setter above can leave Opcode at 1 or 2; this resets it to 0, so a new
		// instance counts no prefix bytes.
		opcode = 0;
	}

	internal byte[] OperandData
	{
		get
		{
			return OperandBytes;
		}
		set
		{
			OperandBytes = value;
		}
	}

	internal short Size
	{
		get
		{
			// OperandBytes must be set before this is read, or Length throws on null.
			return (short)(OperandBytes.Length + 2);
		}
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		Operand.__n5feceb66ffc86f38d952786c(reader);
		switch (Operand.zlz())
		{
		case Sprm2.SpraType.Byte1:
		case Sprm2.SpraType.ToggleOperand:
			operandLength = 1;
			break;
		case Sprm2.SpraType.Byte2:
		case Sprm2.SpraType.Byte24:
		case Sprm2.SpraType.Byte25:
			operandLength = 2;
			break;
		case Sprm2.SpraType.Byte4:
			operandLength = 4;
			break;
		case Sprm2.SpraType.Byte3:
			operandLength = 3;
			break;
		case Sprm2.SpraType.Variable:
		{
			SprmEnum sprm = (SprmEnum)Operand.Encode();
			switch (sprm)
			{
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
				operandLength = BinaryHelper.hxo(reader);
				reader.BaseStream.Position -= 1L;
				Opcode = 1;
				break;
			case SprmEnum.sprmTDefTable:
				operandLength = BinaryHelper.hxq(reader) - 1;
				reader.BaseStream.Position -= 2L;
				Opcode = 2;
				break;
			default:
				// Reading the length byte and stepping back one keeps that byte in OperandBytes. A
				// length of 5 with Opcode 1 reads 6 bytes: the prefix, then five operand bytes.
				operandLength = reader.ReadByte();
				reader.BaseStream.Position -= 1L;
				Opcode = 1;
				break;
			}
			break;
		}
		}
		OperandBytes = reader.ReadBytes(operandLength + Opcode);
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		SprmEnum sprm = (SprmEnum)Operand.Encode();
		BinaryHelper.hxo(writer, (int)sprm);
		if (Operand.zlz() == Sprm2.SpraType.Variable)
		{
			switch (sprm)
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
				// Only when Opcode is 0, so OperandBytes holds no prefix of its own, is Size - 2
				// written before the bytes; that value equals OperandBytes.Length.
				if (Opcode == 0)
				{
					BinaryHelper.hxo(writer, Size - 2);
				}
				break;
			}
		}
		if (OperandBytes != null)
		{
			writer.Write(OperandBytes);
		}
	}

	public override bool Equals(object obj)
	{
		Sprm other = obj as Sprm;
		if (other == null)
		{
			return false;
		}
		if (Operand.Encode() != other.Operand.Encode())
		{
			return false;
		}
		// Two null byte arrays count as equal, and Opcode plays no part in the comparison.
		if (OperandBytes == null)
		{
			return other.OperandBytes == null;
		}
		if (other.OperandBytes == null)
		{
			return false;
		}
		if (OperandBytes.Length != other.OperandBytes.Length)
		{
			return false;
		}
		for (int i = 0; i < OperandBytes.Length; i++)
		{
			if (OperandBytes[i] != other.OperandBytes[i])
			{
				return false;
			}
		}
		return true;
	}
}
