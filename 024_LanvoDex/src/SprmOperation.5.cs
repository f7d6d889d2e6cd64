/*
 * Models one SPRM-style record: a descriptor plus an operand byte array, read and written through
 * RecordBase's reader and writer overrides. Read derives the operand length from the descriptor's
 * SpraType and, for variable types, keeps the length prefix inside Operand. Opcode counts those
 * prefix bytes, and Write uses it to decide whether to emit a prefix itself.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.IO;

internal class SprmOperation : RecordBase
{
	/// <summary>
	/// Number of length-prefix bytes held at the start of Operand: 0, 1 or 2.
	/// </summary>
	private short opcode;

	private byte[] operand;

	/// <summary>
	/// Operand length excluding the prefix bytes.
	/// </summary>
	private int operandLength;

	private SprmDescriptor sprm;

	internal SprmOperation()
	{
		sprm = new SprmDescriptor();
		// Setting through the property also recomputes Opcode; the next lines then force it back
		// to 0.
		this.Sprm = new SprmDescriptor();
		operand = null;
		opcode = 0;
	}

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

	public SprmDescriptor Sprm
	{
		get
		{
			return this.sprm;
		}
		set
		{
			// Prefix count: 0 for fixed types, 1 for variable ones, 2 for sprmTDefTable.
			this.sprm = value;
			this.Opcode = 0;
			if (this.sprm.yhc() == SprmDescriptor.SpraType.Variable)
			{
				this.Opcode = 1;
				SprmEnum sprmEnum = (SprmEnum)this.sprm.ygz();
				if (sprmEnum == SprmEnum.sprmPChgTabs)
				{
					this.Opcode = 1;
				}
				else if (sprmEnum == SprmEnum.sprmTDefTable)
				{
					this.Opcode = 2;
				}
			}
		}
	}

	internal byte[] Payload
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

	internal short GetSize
	{
		get
		{
			// Write subtracts the same 2 to recover Operand.Length as the prefix value.
			return (short)(this.Operand.Length + 2);
		}
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		this.Sprm.__n5feceb66ffc86f38d952786c(reader);
		SprmDescriptor.SpraType spraType = this.Sprm.yhc();
		switch (spraType)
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
		case SprmDescriptor.SpraType.Byte3:
			this.operandLength = 3;
			break;
		case SprmDescriptor.SpraType.Byte4:
			this.operandLength = 4;
			break;
		case SprmDescriptor.SpraType.Variable:
		{
			SprmEnum sprmEnum = (SprmEnum)this.Sprm.ygz();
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
				// The stream then steps back so the ReadBytes call below also captures the prefix
				// byte.
				this.operandLength = BinaryHelper.imm(reader);
				reader.BaseStream.Position -= 1L;
				this.Opcode = 1;
				break;
			case SprmEnum.sprmTDefTable:
				// For example, a value of 10 gives operandLength 9; stepping back 2 bytes and
				// reading 9 + 2 returns 11 bytes, prefix included.
				this.operandLength = BinaryHelper.imo(reader) - 1;
				reader.BaseStream.Position -= 2L;
				this.Opcode = 2;
				break;
			default:
				this.operandLength = reader.ReadByte();
				reader.BaseStream.Position -= 1L;
				this.Opcode = 1;
				break;
			}
			break;
		}
		}
		// Reads the operand plus Opcode prefix bytes.
		this.Operand = reader.ReadBytes(this.operandLength + this.Opcode);
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		SprmEnum sprmEnum = (SprmEnum)this.Sprm.ygz();
		BinaryHelper.imm(writer, (int)sprmEnum);
		SprmDescriptor.SpraType spraType = this.Sprm.yhc();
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
				// Only an operand without a stored prefix gets one written here; the listed sprms
				// are written as they are.
				if (this.Opcode == 0)
				{
					BinaryHelper.imm(writer, this.GetSize - 2);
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
		SprmOperation spr = obj as SprmOperation;
		if (spr == null)
		{
			return false;
		}
		if (this.Sprm.ygz() != spr.Sprm.ygz())
		{
			return false;
		}
		// Two null operands count as equal, but one null does not.
		if (this.Operand == null || spr.Operand == null)
		{
			return this.Operand == null && spr.Operand == null;
		}
		if (this.Operand.Length != spr.Operand.Length)
		{
			return false;
		}
		for (int i = 0; i < this.Operand.Length; i++)
		{
			if (this.Operand[i] != spr.Operand[i])
			{
				return false;
			}
		}
		return true;
	}
}
