/*
 * Holds one sprm: a descriptor, its operand bytes, and Opcode, which counts how many length-prefix
 * bytes Operand itself contains. Read sizes the operand from the descriptor's type, and Write
 * emits the descriptor code, an optional length and the operand.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class SprmRecord : RecordBase2
{
	public short Opcode
	{
		get { return zym; }
		set { zym = value; }
	}

	public byte[] Operand
	{
		get { return zyn; }
		set { zyn = value; }
	}

	public SprmFactory Descriptor
	{
		get { return zyp; }
		set
		{
			zyp = value;
			// Opcode is set to the prefix size for this descriptor: 0 for fixed-size types, 1 for
			// variable ones and 2 for sprmTDefTable.
			Opcode = 0;
			if (zyp.pkp() == SprmFactory.SpraType.Variable)
			{
				Opcode = 1;
				SprmEnum sprm = (SprmEnum)zyp.pkm();
				if (sprm == SprmEnum.sprmTDefTable)
				{
					Opcode = 2;
				}
			}
		}
	}

	internal SprmRecord()
	{
		zyp = new SprmFactory();
		Descriptor = new SprmFactory();
		zyn = null;
		zym = 0;
	}

	internal byte[] Payload
	{
		get { return Operand; }
		set { Operand = value; }
	}

	internal short Size
	{
		// The operand length plus 2, where a null operand counts as 0; for example, a 3-byte
		// operand gives 5.
		get { return (short)((Operand?.Length ?? 0) + 2); }
	}

	protected override void Read(BinaryReader reader)
	{
		Descriptor.__n5feceb66ffc86f38d952786c(reader);
		SprmFactory.SpraType type = Descriptor.pkp();
		switch (type)
		{
		case SprmFactory.SpraType.ToggleOperand:
		case SprmFactory.SpraType.Byte1:
			zyo = 1;
			break;
		case SprmFactory.SpraType.Byte2:
		case SprmFactory.SpraType.Byte24:
		case SprmFactory.SpraType.Byte25:
			zyo = 2;
			break;
		case SprmFactory.SpraType.Byte4:
			zyo = 4;
			break;
		case SprmFactory.SpraType.Byte3:
			zyo = 3;
			break;
		case SprmFactory.SpraType.Variable:
		{
			SprmEnum sprm = (SprmEnum)Descriptor.pkm();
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
				// For these variable sprms the one-byte length is peeked and the stream is stepped
				// back, so the prefix becomes Operand's first byte.
				zyo = ByteUtils.ReadByte(reader);
				reader.BaseStream.Position -= 1L;
				Opcode = 1;
				break;
			case SprmEnum.sprmTDefTable:
				// The length is the 16-bit value minus 1, and the 2 prefix bytes are rewound; a
				// stored 10 gives zyo 9, and 9 + 2 = 11 bytes are read.
				zyo = ByteUtils.ReadUInt16(reader) - 1;
				reader.BaseStream.Position -= 2L;
				Opcode = 2;
				break;
			default:
				zyo = reader.ReadByte();
				reader.BaseStream.Position -= 1L;
				Opcode = 1;
				break;
			}
			break;
		}
		}
		// For example, with a one-byte prefix of 5, zyo is 5 and Opcode is 1, so 6 bytes are read:
		// the prefix and then 5 operand bytes.
		Operand = reader.ReadBytes(zyo + Opcode);
	}

	protected override void Write(BinaryWriter writer)
	{
		SprmEnum sprm = (SprmEnum)Descriptor.pkm();
		ByteUtils.WriteUInt16(writer, (int)sprm);
		SprmFactory.SpraType type = Descriptor.pkp();
		if (type == SprmFactory.SpraType.Variable)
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
				// The listed sprms and any Operand that already holds its prefix get nothing extra
				// here. Only when Opcode is 0 is a 16-bit length written, which is Size - 2, the
				// operand length.
				if (Opcode == 0)
				{
					ByteUtils.WriteUInt16(writer, Size - 2);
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
		SprmRecord other = obj as SprmRecord;
		if (other == null)
		{
			return false;
		}
		// Only the descriptor code and the operand bytes are compared, not Opcode. Two null
		// operands count as equal, but a single null does not.
		if (Descriptor.pkm() != other.Descriptor.pkm())
		{
			return false;
		}
		if (Operand == null || other.Operand == null)
		{
			return Operand == null && other.Operand == null;
		}
		if (Operand.Length != other.Operand.Length)
		{
			return false;
		}
		for (int i = 0; i < Operand.Length; i++)
		{
			if (Operand[i] != other.Operand[i])
			{
				return false;
			}
		}
		return true;
	}
}
