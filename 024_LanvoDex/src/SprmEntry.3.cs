/*
 * Holds one property-modifier entry as a code plus its operand bytes, reading and writing it from
 * a binary stream. The operand size comes from the code's operand type, with a fixed 1 to 4 bytes
 * or a variable length. For variable operands the length prefix is kept inside the operand array,
 * and extraLength records how many prefix bytes that is. WriteTo writes the code, then the operand
 * array.
 */
using System.Runtime.CompilerServices;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmEntry : RecordBase
{
	/// <summary>
	/// Number of length-prefix bytes at the start of the operand array: 0 for fixed-size types, 1
	/// for most variable codes and 2 for sprmTDefTable.
	/// </summary>
	private short extraLength;

	private byte[] operand;

	private int operandLength;

	private SprmOperand sprm;

	[SpecialName]
	public short ExtraLength()
	{
		return this.extraLength;
	}

	[SpecialName]
	public void SetExtraLength(short value)
	{
		this.extraLength = value;
	}

	[SpecialName]
	public byte[] Operand()
	{
		return this.operand;
	}

	[SpecialName]
	public void SetOperand(byte[] value)
	{
		this.operand = value;
	}

	[SpecialName]
	public SprmOperand Sprm()
	{
		return this.sprm;
	}

	/// <summary>
	/// Sets the prefix count to match the new code's operand type, so a variable code gets 1,
	/// sprmTDefTable gets 2, and any other type gets 0.
	/// </summary>
	[SpecialName]
	public void ApplySprm(SprmOperand value)
	{
		this.sprm = value;
		this.SetExtraLength(0);
		if (this.sprm.xde() != SprmOperand.SpraType.Variable)
		{
			return;
		}
		this.SetExtraLength(1);
		SprmEnum sprmEnum = (SprmEnum)this.sprm.xdb();
		switch (sprmEnum)
		{
		case SprmEnum.sprmPChgTabs:
		{
			this.SetExtraLength(1);
			break;
		}
		case SprmEnum.sprmTDefTable:
		{
			this.SetExtraLength(2);
			break;
		}
		}
	}

	/// <summary>
	/// extraLength is reset to 0 after ApplySprm, so a new entry starts with no prefix whatever
	/// type the default code has.
	/// </summary>
	internal SprmEntry()
	{
		this.sprm = new SprmOperand();
		this.ApplySprm(new SprmOperand());
		this.operand = null;
		this.extraLength = 0;
	}

	[SpecialName]
	internal byte[] GetOperandBytes()
	{
		return this.Operand();
	}

	[SpecialName]
	internal void SetOperandBytes(byte[] value)
	{
		this.SetOperand(value);
	}

	/// <summary>
	/// Operand length plus two; it throws if the operand is null.
	/// </summary>
	[SpecialName]
	internal short TotalSize()
	{
		return (short)(this.Operand().Length + 2);
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		// The code is read first because its operand type decides how many bytes follow.
		this.sprm.xda(reader);
		SprmOperand.SpraType spraType = this.sprm.xde();
		switch (spraType)
		{
		case SprmOperand.SpraType.ToggleOperand:
		case SprmOperand.SpraType.Byte1:
		{
			this.operandLength = 1;
			break;
		}
		case SprmOperand.SpraType.Byte2:
		case SprmOperand.SpraType.Byte24:
		case SprmOperand.SpraType.Byte25:
		{
			this.operandLength = 2;
			break;
		}
		case SprmOperand.SpraType.Byte3:
		{
			this.operandLength = 3;
			break;
		}
		case SprmOperand.SpraType.Byte4:
		{
			this.operandLength = 4;
			break;
		}
		case SprmOperand.SpraType.Variable:
		{
			SprmEnum sprmEnum = (SprmEnum)this.sprm.xdb();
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
			{
				// The stream steps back one byte so the prefix lands in the operand: a prefix of 3
				// gives operandLength 3, and ReadBytes(3 + 1) takes the prefix and three data
				// bytes.
				this.operandLength = BinaryHelper.hnh(reader);
				reader.BaseStream.Position -= 1L;
				this.SetExtraLength(1);
				break;
			}
			case SprmEnum.sprmTDefTable:
			{
				// Here a two-byte prefix is read back in: a prefix value of 10 gives operandLength
				// 9, and ReadBytes(9 + 2) takes 11 bytes, prefix included.
				this.operandLength = BinaryHelper.hnj(reader) - 1;
				reader.BaseStream.Position -= 2L;
				this.SetExtraLength(2);
				break;
			}
			default:
			{
				this.operandLength = reader.ReadByte();
				reader.BaseStream.Position -= 1L;
				this.SetExtraLength(1);
				break;
			}
			}
			break;
		}
		}
		// Fixed types add extraLength, which is 0 unless it was set earlier.
		this.SetOperand(reader.ReadBytes(this.operandLength + this.ExtraLength()));
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		SprmEnum value = (SprmEnum)this.Sprm().xdb();
		BinaryHelper.hnh(writer, (int)value);
		SprmOperand.SpraType spraType = this.Sprm().xde();
		if (spraType == SprmOperand.SpraType.Variable)
		{
			switch (value)
			{
			// These codes read their prefix into the operand, so writing the operand array
			// restores it without a separate length.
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
			{
				break;
			}
			default:
			{
				// TotalSize minus 2 is the operand length, written as a length prefix for other
				// variable codes whose operand holds none.
				if (this.ExtraLength() == 0)
				{
					BinaryHelper.hnh(writer, this.TotalSize() - 2);
				}
				break;
			}
			}
		}
		if (this.Operand() != null)
		{
			writer.Write(this.Operand());
		}
	}

	/// <summary>
	/// Two entries are equal when their codes match and their operands are byte for byte the same,
	/// or both null; extraLength is not compared.
	/// </summary>
	public override bool Equals(object other)
	{
		SprmEntry obj = other as SprmEntry;
		if (obj == null)
		{
			return false;
		}
		if (this.Sprm().xdb() != obj.Sprm().xdb())
		{
			return false;
		}
		if (this.Operand() == null || obj.Operand() == null)
		{
			return this.Operand() == null && obj.Operand() == null;
		}
		if (this.Operand().Length != obj.Operand().Length)
		{
			return false;
		}
		for (int i = 0; i < this.Operand().Length; i++)
		{
			if (this.Operand()[i] != obj.Operand()[i])
			{
				return false;
			}
		}
		return true;
	}
}
