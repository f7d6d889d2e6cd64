/*
 * Holds one Sprm with its operand bytes and moves them to and from a stream. Read loads the Sprm
 * first and uses its operand-size type to choose how many bytes follow. For variable sizes it
 * peeks at the length prefix and rewinds, so the prefix stays inside the operand and code records
 * how many prefix bytes that is. Write emits the Sprm's encoded value, a length only when the
 * operand holds no prefix, and then the operand.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.IO;
using SpraType = Sprm.SpraType;

internal class SprmEntry : RecordBase
{
	/// <summary>
	/// Number of length-prefix bytes kept at the start of operand: 0 for fixed sizes, 1 for most
	/// variable ones, 2 for sprmTDefTable.
	/// </summary>
	private short code;

	private byte[] operand;

	private int length;

	private Sprm sprm;

	[System.Runtime.CompilerServices.SpecialName]
	public short Code()
	{
		return this.code;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Code(short value)
	{
		this.code = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Operand()
	{
		return this.operand;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Operand(byte[] value)
	{
		this.operand = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Sprm Sprm()
	{
		return this.sprm;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Sprm(Sprm value)
	{
		this.sprm = value;
		// Setting the Sprm recomputes code the way Read does for variable sizes, so Write treats
		// the operand as already prefixed.
		this.Code((short)0);
		if (this.sprm.OperandSize() == SpraType.Variable)
		{
			this.Code((short)1);
			SprmEnum sprmEnum = (SprmEnum)this.sprm.EncodeBits();
			if (sprmEnum == SprmEnum.sprmPChgTabs)
			{
				this.Code((short)1);
			}
			else if (sprmEnum == SprmEnum.sprmTDefTable)
			{
				this.Code((short)2);
			}
		}
	}

	internal SprmEntry()
	{
		this.sprm = new Sprm();
		this.Sprm(new Sprm());
		this.operand = null;
		// This reset to 0 overrides whatever code the setter chose for the new Sprm.
		this.code = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] OperandData()
	{
		return this.Operand();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void LoadOperand(byte[] value)
	{
		this.Operand(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short TotalSize()
	{
		// Needs a non-null operand; Write subtracts the 2 again, so the length it writes equals
		// the operand length.
		return (short) (this.Operand().Length + 2);
	}

	protected override void Read(BinaryReader reader)
	{
		this.Sprm().Load(reader);
		SpraType operandSize = this.Sprm().OperandSize();
		switch (operandSize)
		{
			case SpraType.ToggleOperand:
			case SpraType.Byte1:
				this.length = 1;
				break;
			case SpraType.Byte2:
			case SpraType.Byte24:
			case SpraType.Byte25:
				this.length = 2;
				break;
			case SpraType.Byte4:
				this.length = 4;
				break;
			case SpraType.Byte3:
				this.length = 3;
				break;
			case SpraType.Variable:
				SprmEnum sprmEnum = (SprmEnum)this.Sprm().EncodeBits();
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
						// The prefix is read again as part of the operand, so a prefix of 5 reads
						// 6 bytes.
						this.length = BinaryHelper.ReadUInt8(reader);
						reader.BaseStream.Position -= 1L;
						this.Code((short)1);
						break;
					case SprmEnum.sprmTDefTable:
						// A 16-bit value of 10 gives length 9, and with the two prefix bytes 11
						// bytes are read.
						this.length = BinaryHelper.ReadUInt16(reader) - 1;
						reader.BaseStream.Position -= 2L;
						this.Code((short)2);
						break;
					default:
						this.length = reader.ReadByte();
						reader.BaseStream.Position -= 1L;
						this.Code((short)1);
						break;
				}
				break;
		}
		// For fixed sizes code is left as it was, which is 0 for a new entry.
		this.Operand(reader.ReadBytes(this.length + this.Code()));
	}

	protected override void Write(BinaryWriter writer)
	{
		SprmEnum sprmEnum = (SprmEnum)this.Sprm().EncodeBits();
		BinaryHelper.WriteValue(writer, (int)sprmEnum);
		SpraType operandSize = this.Sprm().OperandSize();
		if (operandSize == SpraType.Variable)
		{
			// These sprms, and others whose code is above 0, already carry the prefix inside the
			// operand, so nothing extra is written.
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
					if (this.Code() == 0)
					{
						BinaryHelper.WriteValue(writer, this.TotalSize() - 2);
					}
					break;
			}
		}
		if (this.Operand() != null)
		{
			writer.Write(this.Operand());
		}
	}

	public override bool Equals(object obj)
	{
		SprmEntry other = obj as SprmEntry;
		if (other == null)
		{
			return false;
		}
		if (this.Sprm().EncodeBits() != other.Sprm().EncodeBits())
		{
			return false;
		}
		// Code and length are not compared; two null operands count as equal and one null operand
		// does not.
		if (this.Operand() == null || other.Operand() == null)
		{
			if (this.Operand() != null)
			{
				return false;
			}
			return other.Operand() == null;
		}
		if (this.Operand().Length != other.Operand().Length)
		{
			return false;
		}
		for (int i = 0; i < this.Operand().Length; i++)
		{
			if (this.Operand()[i] != other.Operand()[i])
			{
				return false;
			}
		}
		return true;
	}
}
