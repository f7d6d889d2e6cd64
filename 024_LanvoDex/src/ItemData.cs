/// <summary>
/// Holds one record made of a SprmOperand and its raw operand bytes, and reads and writes it
/// through BinaryReader/BinaryWriter. Read lets the operand read from the stream first. It then
/// takes the byte count from the operand's rvm type, or for Variable types from the rvj value. For
/// those it steps back over the length prefix so that Payload keeps it, and Code holds how many of
/// those prefix bytes Payload carries. Write emits rvj through fnx, then an optional size, then
/// Payload. Equals compares rvj and the Payload bytes.
/// </summary>
internal class ItemData : SerializableRecord
{
	private short code;

	private byte[] payload;

	private int length;

	private SprmOperand operand;

	public short Code
	{
		get
		{
			return code;
		}
		set
		{
			code = value;
		}
	}

	public byte[] Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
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
			// Code is recomputed on each assignment: 0 for non-Variable types, 1 for Variable and
			// 2 for sprmTDefTable, matching the prefix widths Read keeps in Payload.
			Code = 0;
			if (operand.rvm() != SprmOperand.SpraType.Variable)
			{
				return;
			}
			Code = 1;
			LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)operand.rvj();
			if (sprmEnum == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable)
			{
				Code = 2;
			}
		}
	}

	internal ItemData()
	{
		operand = new SprmOperand();
		Operand = new SprmOperand();
		payload = null;
		// This runs after the Operand setter, so a new item ends with Code 0 whatever that setter
		// chose.
		code = 0;
	}

	internal byte[] PayloadBytes
	{
		get
		{
			return Payload;
		}
	}

	internal void AssignPayload(byte[] value)
	{
		Payload = value;
	}

	internal short SizeInBytes
	{
		get
		{
			// Adds 2 to the payload length, so a 5-byte payload gives 7. Payload must be non-null
			// here, and the sum is cast to short.
			return (short)(Payload.Length + 2);
		}
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		Operand.__n19581e27de7ced00ff1ce50b(reader);
		// Fixed-width types take their length from this switch alone; the Code added in the final
		// read is left as it was before Read.
		switch (Operand.rvm())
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
			switch ((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)Operand.rvj())
			{
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellPaddingDefault:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShdRaw:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcTopCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcLeftCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcBottomCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcRightCv:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPTIstdInfo:
				// The value from fnx becomes the length. Stepping back 1 byte with Code 1 makes
				// the final read start one byte earlier and take length + 1 bytes, so a value of 6
				// reads 7 bytes.
				length = BinaryHelper.fnx(reader);
				reader.BaseStream.Position -= 1L;
				Code = 1;
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
				// Here the length is fnz minus 1 and the stream steps back 2, so with Code 2 a
				// value of 10 reads 9 + 2 = 11 bytes, starting 2 bytes back.
				length = BinaryHelper.fnz(reader) - 1;
				reader.BaseStream.Position -= 2L;
				Code = 2;
				break;
			default:
				// The default Variable case reads one length byte and rewinds so Payload starts
				// with it; a byte of 4 reads 5 bytes.
				length = reader.ReadByte();
				reader.BaseStream.Position -= 1L;
				Code = 1;
				break;
			}
			break;
		}
		Payload = reader.ReadBytes(length + Code);
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)Operand.rvj();
		BinaryHelper.fnx(writer, (int)sprmEnum);
		if (Operand.rvm() == SprmOperand.SpraType.Variable)
		{
			// The listed codes get no size here, since Read keeps their prefix inside Payload.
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
				// SizeInBytes minus 2 is Payload.Length. A size is only written when Payload holds none.
				if (Code == 0)
				{
					BinaryHelper.fnx(writer, SizeInBytes - 2);
				}
				break;
			}
		}
		// A null Payload writes nothing after the operand.
		if (Payload != null)
		{
			writer.Write(Payload);
		}
	}

	public override bool Equals(object obj)
	{
		ItemData other = obj as ItemData;
		if (other == null)
		{
			return false;
		}
		if (Operand.rvj() != other.Operand.rvj())
		{
			return false;
		}
		// Two null payloads count as equal and a single null as unequal; Code and the rvm type are
		// not compared.
		if (Payload == null || other.Payload == null)
		{
			return Payload == null && other.Payload == null;
		}
		if (Payload.Length != other.Payload.Length)
		{
			return false;
		}
		for (int i = 0; i < Payload.Length; i++)
		{
			if (Payload[i] != other.Payload[i])
			{
				return false;
			}
		}
		return true;
	}
}
