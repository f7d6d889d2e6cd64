/*
 * Reads and writes one property-modifier operation: a descriptor followed by its operand bytes.
 * SprmCode records how many length-prefix bytes are kept at the front of Operand: 0 for fixed-size
 * operands, 1 for variable ones, and 2 for sprmTDefTable. Read peeks the prefix and rewinds, so
 * Operand holds the prefix plus the data, which lets Write copy it back unchanged. For the listed
 * variable kinds, Write adds no prefix of its own.
 */
using LanvoDex.General.Paper.Word.Doc;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.IO;

internal partial class SprmOperation : RecordBase
{
	public short SprmCode
	{
		get
		{
			return this.sprmCode;
		}
		set
		{
			this.sprmCode = value;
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

	public SprmDescriptor Sprm
	{
		get
		{
			return this.sprm;
		}
		set
		{
			this.sprm = value;
			// Derives the prefix width from the descriptor type; the reset to 0 covers fixed-size
			// kinds.
			this.SprmCode = 0;
			if (SprmDescriptor.SpraType.Variable != this.sprm.ywr())
			{
				return;
			}
			this.SprmCode = 1;
			SprmEnum sprmEnum = (SprmEnum)this.sprm.ywo();
			if (sprmEnum == SprmEnum.sprmPChgTabs)
			{
				this.SprmCode = 1;
			}
			else if (sprmEnum == SprmEnum.sprmTDefTable)
			{
				this.SprmCode = 2;
			}
		}
	}

	internal SprmOperation()
	{
		// The field is set first because the setter reads this.sprm; the later reset of sprmCode
		// overrides the value the setter chose.
		this.sprm = new SprmDescriptor();
		this.Sprm = new SprmDescriptor();
		this.operand = null;
		this.sprmCode = 0;
	}

	internal byte[] OperandBytes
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
			// Operand length plus two. It requires Operand to be set, and Write takes the two back
			// off to get the prefix value.
			return (short)(this.Operand.Length + 2);
		}
	}

	protected override void Read(BinaryReader reader)
	{
		this.Sprm.__n5feceb66ffc86f38d952786c(reader);
		SprmDescriptor.SpraType spraType = this.Sprm.ywr();
		switch (spraType)
		{
		case SprmDescriptor.SpraType.Byte1:
		case SprmDescriptor.SpraType.ToggleOperand:
			// Fixed-size kinds take their operand length straight from the descriptor type.
			this.operandLength = 1;
			break;
		case SprmDescriptor.SpraType.Byte2:
		case SprmDescriptor.SpraType.Byte24:
		case SprmDescriptor.SpraType.Byte25:
			this.operandLength = 2;
			break;
		case SprmDescriptor.SpraType.Byte3:
			this.operandLength = 3;
			break;
		case SprmDescriptor.SpraType.Byte4:
			this.operandLength = 4;
			break;
		case SprmDescriptor.SpraType.Variable:
		{
			SprmEnum sprmEnum = (SprmEnum)this.Sprm.ywo();
			switch (sprmEnum)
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
				this.operandLength = BinaryHelper.huh(reader);
				// Rewinds over the peeked length so the prefix is read again into Operand; for
				// example, a length byte of 5 gives operandLength 5 and a read of 6 bytes.
				reader.BaseStream.Position -= 1L;
				this.SprmCode = 1;
				break;
			case SprmEnum.sprmTDefTable:
				// The prefix value minus one is kept and two bytes are rewound, so a prefix value
				// v yields a read of v + 1 bytes.
				this.operandLength = BinaryHelper.huj(reader) - 1;
				reader.BaseStream.Position -= 2L;
				this.SprmCode = 2;
				break;
			default:
				this.operandLength = reader.ReadByte();
				reader.BaseStream.Position -= 1L;
				this.SprmCode = 1;
				break;
			}
			break;
		}
		}
		this.Operand = reader.ReadBytes(this.operandLength + this.SprmCode);
	}

	protected override void Write(BinaryWriter writer)
	{
		SprmEnum sprmEnum = (SprmEnum)this.Sprm.ywo();
		// The operation's identifier is written first, mirroring the descriptor that Read consumes
		// before the operand.
		BinaryHelper.huh(writer, (int)sprmEnum);
		SprmDescriptor.SpraType spraType = this.Sprm.ywr();
		if (spraType == SprmDescriptor.SpraType.Variable)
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
				// Only an operand stored without its prefix gets a length written before it, equal
				// to Operand.Length.
				if (this.SprmCode == 0)
				{
					BinaryHelper.huh(writer, this.Size - 2);
				}
				break;
			}
		}
		if (this.Operand != null)
		{
			writer.Write(this.Operand);
		}
	}

	public override bool Equals(object obj)
	{
		SprmOperation other = obj as SprmOperation;
		if (other == null)
		{
			return false;
		}
		// Equality uses the descriptor's ywo value and the byte-by-byte content of the operand;
		// two null operands match.
		if (this.Sprm.ywo() != other.Sprm.ywo())
		{
			return false;
		}
		if (this.Operand == null)
		{
			return other.Operand == null;
		}
		if (other.Operand == null)
		{
			return false;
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
