/*
 * Holds one property modifier: a descriptor with its code and operand type, plus the raw operand
 * bytes. Read sizes the operand from the type, and for variable types it peeks at the length
 * prefix and then rewinds, so the prefix ends up inside Operand. Write emits the code, an optional
 * length and then Operand; Equals compares the code and the bytes.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmEntry : RecordBase
{
	private short operandLength;
	private byte[] operand;
	private int extraLength;
	private StructureKind descriptor;

	public short OperandLength
	{
		get { return operandLength; }
		set { this.operandLength = value; }
	}

	public byte[] Operand
	{
		get { return operand; }
		set { this.operand = value; }
	}

	public StructureKind Descriptor
	{
		get { return descriptor; }
		set
		{
			// OperandLength counts the prefix bytes kept at the start of Operand: zero for fixed
			// types, two for sprmTDefTable, and one for other variable codes.
			this.descriptor = value;
			OperandLength = 0;
			if (descriptor.Type == StructureKind.SpraType.Variable)
			{
				OperandLength = 1;
				SprmEnum code = (SprmEnum) descriptor.SprmCode;
				if (code == SprmEnum.sprmPChgTabs)
				{
					OperandLength = 1;
				}
				else if (code == SprmEnum.sprmTDefTable)
				{
					OperandLength = 2;
				}
			}
		}
	}

	internal SprmEntry()
	{
		descriptor = new StructureKind();
		Descriptor = new StructureKind();
		operand = null;
		operandLength = 0;
	}

	internal byte[] OperandBytes
	{
		get { return Operand; }
		set { Operand = value; }
	}

	internal short Size
	{
		get { return (short) (Operand.Length + 2); }
	}

	protected override void Read(BinaryReader reader)
	{
		Descriptor.ReadFrom(reader);
		StructureKind.SpraType type = Descriptor.Type;
		switch (type)
		{
			case StructureKind.SpraType.ToggleOperand:
			case StructureKind.SpraType.Byte1:
				extraLength = 1;
				break;

			case StructureKind.SpraType.Byte2:
			case StructureKind.SpraType.Byte24:
			case StructureKind.SpraType.Byte25:
				extraLength = 2;
				break;

			case StructureKind.SpraType.Byte4:
				extraLength = 4;
				break;

			case StructureKind.SpraType.Byte3:
				extraLength = 3;
				break;

			case StructureKind.SpraType.Variable:
				SprmEnum code = (SprmEnum) Descriptor.SprmCode;
				switch (code)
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
						// The stream moves back one byte and OperandLength is set to 1, so
						// ReadBytes takes extraLength plus one byte from the rewound position.
						extraLength = BinaryHelper.ReadLength(reader);
						reader.BaseStream.Position -= 1;
						OperandLength = 1;
						break;

					case SprmEnum.sprmTDefTable:
						// The stored length minus one is kept, and after rewinding two bytes the
						// read spans extraLength + 2; a stored 10 reads 11 bytes.
						extraLength = BinaryHelper.ReadShort(reader) - 1;
						reader.BaseStream.Position -= 2;
						OperandLength = 2;
						break;

					default:
						// A one-byte length, say 4, is peeked and rewound, so five bytes are read:
						// the prefix and four operand bytes.
						extraLength = reader.ReadByte();
						reader.BaseStream.Position -= 1;
						OperandLength = 1;
						break;
				}
				break;
		}
		Operand = reader.ReadBytes(extraLength + OperandLength);
	}

	protected override void Write(BinaryWriter writer)
	{
		SprmEnum code = (SprmEnum) Descriptor.SprmCode;
		BinaryHelper.WriteValue(writer, (int) code);
		if (Descriptor.Type == StructureKind.SpraType.Variable)
		{
			switch (code)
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
					// Size - 2 equals Operand.Length, and it is written only when OperandLength
					// shows no prefix counted inside Operand.
					if (OperandLength == 0)
					{
						BinaryHelper.WriteValue(writer, Size - 2);
					}
					break;
			}
		}
		if (Operand != null)
		{
			writer.Write(Operand);
		}
	}

	public override bool Equals(object obj)
	{
		SprmEntry other = obj as SprmEntry;
		if (other == null) return false;
		if (Descriptor.SprmCode != other.Descriptor.SprmCode) return false;
		// Two null operands count as equal; one null and one non-null do not.
		if (Operand == null || other.Operand == null)
		{
			if (Operand != null) return false;
			return other.Operand == null;
		}
		if (Operand.Length != other.Operand.Length) return false;
		for (int i = 0; i < Operand.Length; i++)
			if (Operand[i] != other.Operand[i]) return false;
		return true;
	}
}
