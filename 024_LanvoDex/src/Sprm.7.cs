/*
 * Reads and writes one sprm, an opcode plus operand bytes. Read deserializes the existing
 * SprmCode, picks a payload length from its SpraType, and for variable types peeks at a length
 * prefix and rewinds, so the prefix ends up inside Data. Operand counts those prefix bytes. Write
 * emits the opcode, then a size only for some variable opcodes whose Data lacks a prefix, then
 * Data as stored. Equals compares opcode and Data byte by byte.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// Sprm that has a variable length (and hence lots of different possible values).
/// </summary>
internal class Sprm : SerializableBase
{
	private short operand;

	private byte[] data;

	private int payloadLength;

	private SprmCode code;

	internal Sprm()
	{
		code = new SprmCode();
		Code = new SprmCode();
		data = null;
		operand = 0;
	}

	/** The size, in bytes, of the operand. */
	public short Operand
	{
		get
		{
			return operand;
		}
		set
		{
			operand = value;
		}
	}

	/** The operand to this sprm. */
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

	/** Gets the opcode and, when set, also the size of the operand. */
	public SprmCode Code
	{
		get
		{
			return code;
		}
		set
		{
			code = value;
			Operand = 0;
			// Fixed-size types keep Operand at 0. Variable types get a one-byte prefix, except
			// sprmTDefTable, whose prefix takes two bytes.
			if (code.GetSpraType() != SprmCode.SpraType.Variable)
			{
				return;
			}

			Operand = 1;
			SprmEnum opcodeEnum = (SprmEnum)code.GetOpcode();
			if (opcodeEnum == SprmEnum.sprmPChgTabs)
			{
				Operand = 1;
			}
			else if (opcodeEnum == SprmEnum.sprmTDefTable)
			{
				Operand = 2;
			}
		}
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

	/// <summary>
	/// Number of bytes expected to be written back out.
	/// </summary>
	internal short Size
	{
		get
		{
			// Data.Length plus 2. Reading it while Data is null throws a NullReferenceException.
			return (short)(Data.Length + 2);
		}
	}

	protected override void Read(BinaryReader stream)
	{
		// Deserializes into the existing SprmCode instead of assigning Code, so the setter's
		// Operand logic does not run here.
		Code.Deserialize(stream);
		SprmCode.SpraType type = Code.GetSpraType();
		switch (type)
		{
		case SprmCode.SpraType.ToggleOperand:
		case SprmCode.SpraType.Byte1:
			payloadLength = 1;
			break;
		case SprmCode.SpraType.Byte2:
		case SprmCode.SpraType.Byte24:
		case SprmCode.SpraType.Byte25:
			payloadLength = 2;
			break;
		case SprmCode.SpraType.Byte4:
			payloadLength = 4;
			break;
		case SprmCode.SpraType.Byte3:
			payloadLength = 3;
			break;
		case SprmCode.SpraType.Variable:
			SprmEnum opcodeEnum = (SprmEnum)Code.GetOpcode();
			switch (opcodeEnum)
			{
			case SprmEnum.sprmTDefTable:
				// The two-byte prefix is read, then the position is rewound by 2 so Data keeps it.
				// For a stored prefix of 10, payloadLength is 9 and Data reads 9 + 2 = 11 bytes.
				payloadLength = PrimitiveIO.ReadUInt16(stream) - 1;
				stream.BaseStream.Position -= 2L;
				Operand = 2;
				break;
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
				// The one-byte prefix is rewound so Data includes it. For a prefix of 5, Data
				// reads 6 bytes.
				payloadLength = PrimitiveIO.ReadUInt8(stream);
				stream.BaseStream.Position -= 1L;
				Operand = 1;
				break;
			default:
				payloadLength = stream.ReadByte();
				stream.BaseStream.Position -= 1L;
				Operand = 1;
				break;
			}
			break;
		}

		// The byte count is the payload plus the prefix bytes that were rewound.
		Data = stream.ReadBytes(payloadLength + Operand);
	}

	protected override void Write(BinaryWriter stream)
	{
		SprmEnum opcodeEnum = (SprmEnum)Code.GetOpcode();
		PrimitiveIO.Write(stream, (int)opcodeEnum);
		SprmCode.SpraType type = Code.GetSpraType();
		if (type == SprmCode.SpraType.Variable)
		{
			switch (opcodeEnum)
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
				// Size - 2 equals Data.Length. A length is written only when Operand is 0, meaning
				// Data carries no prefix of its own.
				if (Operand == 0)
				{
					PrimitiveIO.Write(stream, Size - 2);
				}
				break;
			}
		}

		if (Data != null)
		{
			stream.Write(Data);
		}
	}

	public override bool Equals(object value)
	{
		Sprm sprm = value as Sprm;
		if (sprm == null)
		{
			return false;
		}

		if (Code.GetOpcode() != sprm.Code.GetOpcode())
		{
			return false;
		}

		// When either Data is null, the two sprms are equal only if both are null.
		if (Data == null || sprm.Data == null)
		{
			return Data == null && sprm.Data == null;
		}

		if (Data.Length != sprm.Data.Length)
		{
			return false;
		}

		for (int i = 0; i < Data.Length; i++)
		{
			if (Data[i] != sprm.Data[i])
			{
				return false;
			}
		}

		return true;
	}
}
