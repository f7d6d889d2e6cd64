/// <summary>
/// Reads and writes operand records from a binary stream through the Read and Write overrides of
/// RecordBase2. SprmInstruction first lets its Operand read itself, then uses the operand's type to
/// decide how many bytes follow. It stores those bytes in Data, together with any length bytes in
/// front of them, and records the size of that prefix in Param so Write knows whether to emit a
/// length itself. LongSprmInstruction handles a form marked by a leading byte 2, followed by a key
/// and a SprmValue built from that key.
/// </summary>
internal class SprmInstruction : RecordBase2
{
	/// <summary>
	/// Number of length-prefix bytes held at the start of Data: 0 for fixed sizes, 1 for most
	/// variable ones, 2 for sprmTDefTable.
	/// </summary>
	private short param;

	private byte[] data;

	/// <summary>
	/// Operand byte count worked out by the last Read, not counting the Param prefix bytes.
	/// </summary>
	private int length;

	private SprmOperand operand;

	public short Param
	{
		get
		{
			return param;
		}
		set
		{
			param = value;
		}
	}

	public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public SprmOperand Operand
	{
		get
		{
			return operand;
		}
		set
		{
			operand = value;
			// Each assignment resets Param to match the new operand's type, so set Operand before
			// setting Param explicitly.
			Param = 0;
			if (operand.yyh() == SprmOperand.SpraType.Variable)
			{
				Param = 1;
				LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)operand.yye();
				if (sprmEnum == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs)
				{
					Param = 1;
				}
				else if (sprmEnum == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable)
				{
					Param = 2;
				}
			}
		}
	}

	internal SprmInstruction()
	{
		operand = new SprmOperand();
		// Going through the setter runs the Param logic once, but param is forced back to 0 two
		// lines below.
		Operand = new SprmOperand();
		data = null;
		param = 0;
	}

	internal byte[] Payload
	{
		get
		{
			return Data;
		}
		set
		{
			Data = value;
		}
	}

	internal short ComputeSize()
	{
		// Requires Data to be set; Write subtracts the 2 again, so the length it emits equals
		// Data.Length.
		return (short)(Data.Length + 2);
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		// The operand must be read first, because its type decides how many bytes make up Data.
		Operand.__n5feceb66ffc86f38d952786c(reader);
		SprmOperand.SpraType spraType = Operand.yyh();
		switch (spraType)
		{
		case SprmOperand.SpraType.ToggleOperand:
		case SprmOperand.SpraType.Byte1:
			length = 1;
			break;
		case SprmOperand.SpraType.Byte2:
		case SprmOperand.SpraType.Byte24:
		case SprmOperand.SpraType.Byte25:
			length = 2;
			break;
		case SprmOperand.SpraType.Byte3:
			length = 3;
			break;
		case SprmOperand.SpraType.Byte4:
			length = 4;
			break;
		case SprmOperand.SpraType.Variable:
		{
			LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)Operand.yye();
			switch (sprmEnum)
			{
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPTIstdInfo:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcTopCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcLeftCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcBottomCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcRightCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellPaddingDefault:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShdRaw:
				length = BinaryHelpers.hvv(reader);
				// Stepping back one byte makes the length byte itself the first byte of Data,
				// which is why Param becomes 1.
				reader.BaseStream.Position -= 1L;
				Param = 1;
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
				// The stream steps back two bytes, so reading length + 2 takes the full value
				// returned by hvx plus one byte from the rewound position.
				length = BinaryHelpers.hvx(reader) - 1;
				reader.BaseStream.Position -= 2L;
				Param = 2;
				break;
			default:
				// Example: a count byte of 5 gives length 5, and after the one-byte rewind
				// ReadBytes(6) returns the count byte followed by 5 operand bytes.
				length = reader.ReadByte();
				reader.BaseStream.Position -= 1L;
				Param = 1;
				break;
			}
			break;
		}
		}
		// Data always holds the prefix bytes plus the operand, so Write can copy it back
		// unchanged.
		Data = reader.ReadBytes(length + Param);
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)Operand.yye();
		BinaryHelpers.hvv(writer, (int)sprmEnum);
		SprmOperand.SpraType spraType = Operand.yyh();
		if (spraType == SprmOperand.SpraType.Variable)
		{
			switch (sprmEnum)
			{
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcLeftCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcTopCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcRightCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcBottomCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellPaddingDefault:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShdRaw:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPTIstdInfo:
				break;
			default:
				// Only when Data carries no prefix does Write emit Data.Length in front of it. The
				// listed sprms never get a length here, so their Data must already include it.
				if (Param == 0)
				{
					BinaryHelpers.hvv(writer, ComputeSize() - 2);
				}
				break;
			}
		}
		// A null Data writes only the opcode and any length written above.
		if (Data != null)
		{
			writer.Write(Data);
		}
	}

	public override bool Equals(object obj)
	{
		SprmInstruction other = obj as SprmInstruction;
		if (other == null)
		{
			return false;
		}
		// Param and length are ignored, so two records with equal yye values and equal bytes
		// compare equal.
		if (Operand.yye() != other.Operand.yye())
		{
			return false;
		}
		// Two null Data arrays are equal; a null array never equals a non-null one.
		if (Data == null || other.Data == null)
		{
			if (Data != null)
			{
				return false;
			}
			return other.Data == null;
		}
		if (Data.Length != other.Data.Length)
		{
			return false;
		}
		for (int i = 0; i < Data.Length; i++)
		{
			if (Data[i] != other.Data[i])
			{
				return false;
			}
		}
		return true;
	}
}
internal class LongSprmInstruction : RecordBase2
{
	private long key;

	private SprmValue argument;

	internal long Key
	{
		get
		{
			return key;
		}
		set
		{
			key = value;
		}
	}

	internal SprmValue Argument
	{
		get
		{
			return argument;
		}
		set
		{
			argument = value;
		}
	}

	public LongSprmInstruction()
	{
		argument = new SprmValue();
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		// Any first byte other than 2 throws before anything else is read.
		if (2 != reader.ReadByte())
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		Key = BinaryHelpers.hvw(reader);
		// The SprmValue is rebuilt from the key, which replaces the one made in the constructor,
		// so the key must be read before the value.
		Argument = new SprmValue(Key);
		Argument.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		// Write refuses to run without an Argument, so it writes nothing and throws instead.
		if (Argument == null)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		writer.Write((byte)2);
		BinaryHelpers.hvv(writer, Key);
		Argument.__n06de973bb45531d52cdbd483(writer);
	}
}
