/*
 * Holds one property modifier as a Sprm descriptor plus operand bytes. ReadFrom reads the
 * descriptor, sizes the operand from its operand type and, for variable kinds, keeps the length
 * prefix inside the operand, with opcode storing that prefix size. WriteTo writes the 16-bit code,
 * then a length only where no prefix is embedded, then the operand.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class Sprm2 : SerializableBase
{
	private short opcode;
	private byte[] operand;
	private int operandLength;
	private Sprm descriptor;

	public short GetOpcode()
	{
		return opcode;
	}

	public void SetOpcode(short value)
	{
		opcode = value;
	}

	public byte[] GetOperand()
	{
		return operand;
	}

	public void SetOperand(byte[] value)
	{
		operand = value;
	}

	public Sprm GetDescriptor()
	{
		return descriptor;
	}

	/// <summary>
	/// Opcode becomes 0 for fixed-size types, 2 for sprmTDefTable and 1 for every other variable
	/// type, matching the prefix sizes ReadFrom assigns.
	/// </summary>
	public void SetDescriptor(Sprm value)
	{
		descriptor = value;
		SetOpcode((short)0);
		if (descriptor.GetOperandType() != Sprm.SpraType.Variable)
		{
			return;
		}
		SetOpcode((short)1);
		SprmEnum kind = (SprmEnum)descriptor.PackFlags();
		if (kind == SprmEnum.sprmPChgTabs)
		{
			SetOpcode((short)1);
			return;
		}
		if (kind == SprmEnum.sprmTDefTable)
		{
			SetOpcode((short)2);
		}
	}

	internal Sprm2()
	{
		descriptor = new Sprm();
		SetDescriptor(new Sprm());
		operand = null;
		opcode = 0;
	}

	internal byte[] GetOperandBytes()
	{
		return GetOperand();
	}

	internal void SetOperandBytes(byte[] value)
	{
		SetOperand(value);
	}

	/// <summary>
	/// Adds 2 for the 16-bit code that WriteTo writes before the operand; this throws if the
	/// operand is still null.
	/// </summary>
	internal short GetSize()
	{
		return (short)(GetOperand().Length + 2);
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		GetDescriptor().Read(reader);
		Sprm.SpraType type = GetDescriptor().GetOperandType();
		switch (type)
		{
			case Sprm.SpraType.ToggleOperand:
			case Sprm.SpraType.Byte1:
				operandLength = 1;
				break;
			case Sprm.SpraType.Byte2:
			case Sprm.SpraType.Byte24:
			case Sprm.SpraType.Byte25:
				operandLength = 2;
				break;
			case Sprm.SpraType.Byte4:
				operandLength = 4;
				break;
			case Sprm.SpraType.Byte3:
				operandLength = 3;
				break;
			case Sprm.SpraType.Variable:
				SprmEnum kind = (SprmEnum)GetDescriptor().PackFlags();
				switch (kind)
				{
					case SprmEnum.sprmPChgTabs:
					case SprmEnum.sprmPTIstdInfo:
					case SprmEnum.sprmTTableBorders80:
					case SprmEnum.sprmTTableBorders:
					case SprmEnum.sprmTBrcTopCv:
					case SprmEnum.sprmTBrcLeftCv:
					case SprmEnum.sprmTBrcBottomCv:
					case SprmEnum.sprmTBrcRightCv:
					case SprmEnum.sprmTDefTableShdRaw:
					case SprmEnum.sprmTCellPaddingDefault:
						// The length byte is peeked and the stream moved back one byte, so the
						// final read takes length plus 1 bytes; for example, a prefix of 5 yields
						// a 6-byte operand that includes the prefix.
						operandLength = BinaryHelper.ReadByteAsShort(reader);
						reader.BaseStream.Position -= 1L;
						SetOpcode((short)1);
						break;
					case SprmEnum.sprmTDefTable:
						// Here the 16-bit prefix counts one byte less: a stored 10 gives
						// operandLength 9, and with opcode 2 the final read takes 11 bytes, prefix
						// included.
						operandLength = BinaryHelper.ReadUInt16Value(reader) - 1;
						reader.BaseStream.Position -= 2L;
						SetOpcode((short)2);
						break;
					default:
						operandLength = reader.ReadByte();
						reader.BaseStream.Position -= 1L;
						SetOpcode((short)1);
						break;
				}
				break;
		}
		SetOperand(reader.ReadBytes(operandLength + GetOpcode()));
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		SprmEnum kind = (SprmEnum)GetDescriptor().PackFlags();
		BinaryHelper.WriteInt16FromInt(writer, (int)kind);
		Sprm.SpraType type = GetDescriptor().GetOperandType();
		if (type == Sprm.SpraType.Variable)
		{
			switch (kind)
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
					// Only variable operands without an embedded prefix get a 16-bit length here;
					// a 3-byte operand writes 3 and then its bytes.
					if (GetOpcode() == 0)
					{
						BinaryHelper.WriteInt16FromInt(writer, GetSize() - 2);
					}
					break;
			}
		}
		if (GetOperand() != null)
		{
			writer.Write(GetOperand());
		}
	}

	/// <summary>
	/// Opcode is ignored; two null operands count as equal, and one null operand as different.
	/// </summary>
	public override bool Equals(object obj)
	{
		Sprm2 other = obj as Sprm2;
		if (other == null)
		{
			return false;
		}
		if (GetDescriptor().PackFlags() != other.GetDescriptor().PackFlags())
		{
			return false;
		}
		if (GetOperand() == null || other.GetOperand() == null)
		{
			if (GetOperand() != null)
			{
				return false;
			}
			return other.GetOperand() == null;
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
