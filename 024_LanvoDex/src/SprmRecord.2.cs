/*
 * Holds one Sprm entry: its operand code, the operand bytes, and an extra-length count of leading
 * operand bytes that form a length prefix. ReadFrom sizes the operand from its Sprm type and, for
 * variable codes, steps back over the prefix so it stays inside the stored bytes. WriteTo writes
 * the code, then the stored bytes, adding a length only where no prefix is stored.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class SprmRecord : Node
{
	[System.Runtime.CompilerServices.SpecialName]
	public short GetExtraLength()
	{
		return this.anoi;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetExtraLength(short A_0)
	{
		this.anoi = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] GetOperandBytes()
	{
		return this.anoj;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOperandBytes(byte[] A_0)
	{
		this.anoj = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Sprm GetOperand()
	{
		return this.anol;
	}

	/// <summary>
	/// Extra length is reset to 0 for fixed-size operands, set to 1 for variable ones and to 2 for
	/// sprmTDefTable, matching the prefix widths ReadFrom steps back over.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetOperand(Sprm A_0)
	{
		this.anol = A_0;
		this.SetExtraLength(0);
		if (this.anol.GetSpraType() != Sprm.SpraType.Variable)
		{
			return;
		}
		this.SetExtraLength(1);
		SprmEnum sprmEnum = (SprmEnum)this.anol.ToInt();
		if (sprmEnum == SprmEnum.sprmPChgTabs)
		{
			this.SetExtraLength(1);
		}
		else if (sprmEnum == SprmEnum.sprmTDefTable)
		{
			this.SetExtraLength(2);
		}
	}

	/// <summary>
	/// SetOperand replaces the Sprm assigned just before it, and the next two assignments clear the
	/// operand bytes and force extra length back to 0.
	/// </summary>
	internal SprmRecord()
	{
		this.anol = new Sprm();
		this.SetOperand(new Sprm());
		this.anoj = null;
		this.anoi = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetBytes()
	{
		return this.GetOperandBytes();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBytes(byte[] A_0)
	{
		this.SetOperandBytes(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short ComputeSize()
	{
		return (short)(this.GetOperandBytes().Length + 2);
	}

	protected override void ReadFrom(BinaryReader A_0)
	{
		this.GetOperand().__n5feceb66ffc86f38d952786c(A_0);
		Sprm.SpraType spraType = this.GetOperand().GetSpraType();
		switch (spraType)
		{
		case Sprm.SpraType.ToggleOperand:
		case Sprm.SpraType.Byte1:
			this.anok = 1;
			break;
		case Sprm.SpraType.Byte2:
		case Sprm.SpraType.Byte24:
		case Sprm.SpraType.Byte25:
			this.anok = 2;
			break;
		case Sprm.SpraType.Byte3:
			this.anok = 3;
			break;
		case Sprm.SpraType.Byte4:
			this.anok = 4;
			break;
		case Sprm.SpraType.Variable:
		{
			SprmEnum sprmEnum = (SprmEnum)this.GetOperand().ToInt();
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
				// The length value is read, the stream steps back one byte, and the read below
				// takes prefix plus operand, so a length of 5 yields 6 stored bytes; the default
				// case does the same.
				this.anok = BinaryHelper.hxg(A_0);
				A_0.BaseStream.Position -= 1L;
				this.SetExtraLength(1);
				break;
			case SprmEnum.sprmTDefTable:
				// The value read is reduced by 1 and the stream steps back two bytes, so a value
				// of 10 makes the read below take 9 + 2 = 11 bytes.
				this.anok = BinaryHelper.hxi(A_0) - 1;
				A_0.BaseStream.Position -= 2L;
				this.SetExtraLength(2);
				break;
			default:
				this.anok = A_0.ReadByte();
				A_0.BaseStream.Position -= 1L;
				this.SetExtraLength(1);
				break;
			}
			break;
		}
		}
		// Reads operand size plus extra length, so variable operands keep their length prefix in
		// the stored bytes.
		this.SetOperandBytes(A_0.ReadBytes(this.anok + this.GetExtraLength()));
	}

	protected override void WriteTo(BinaryWriter A_0)
	{
		SprmEnum sprmEnum = (SprmEnum)this.GetOperand().ToInt();
		BinaryHelper.hxg(A_0, (int)sprmEnum);
		Sprm.SpraType spraType = this.GetOperand().GetSpraType();
		if (spraType == Sprm.SpraType.Variable)
		{
			switch (sprmEnum)
			{
			// These codes write nothing here because their prefix already sits in the stored
			// bytes.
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
				// A length is written only when no prefix is stored; ComputeSize() - 2 is the byte
				// count, so 4 bytes gives 6 - 2 = 4.
				if (this.GetExtraLength() == 0)
				{
					BinaryHelper.hxg(A_0, this.ComputeSize() - 2);
				}
				break;
			}
		}
		if (this.GetOperandBytes() != null)
		{
			A_0.Write(this.GetOperandBytes());
		}
	}

	public override bool Equals(object A_0)
	{
		SprmRecord s_Grpprl = A_0 as SprmRecord;
		if (s_Grpprl == null)
		{
			return false;
		}
		if (this.GetOperand().ToInt() != s_Grpprl.GetOperand().ToInt())
		{
			return false;
		}
		// Two missing arrays count as equal and one missing array as unequal; extra length is
		// never compared.
		if (this.GetOperandBytes() == null || s_Grpprl.GetOperandBytes() == null)
		{
			return this.GetOperandBytes() == null && s_Grpprl.GetOperandBytes() == null;
		}
		if (this.GetOperandBytes().Length != s_Grpprl.GetOperandBytes().Length)
		{
			return false;
		}
		for (int i = 0; i < this.GetOperandBytes().Length; i++)
		{
			if (this.GetOperandBytes()[i] != s_Grpprl.GetOperandBytes()[i])
			{
				return false;
			}
		}
		return true;
	}
}
