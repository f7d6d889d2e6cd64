/*
 * Holds one property modifier as a descriptor plus raw operand bytes, serialized through the
 * RecordBase hooks. ReadFrom picks the operand length from the descriptor's type. For
 * variable-length types it keeps the length prefix inside Operand, and Opcode counts that prefix's
 * bytes (0, 1 or 2). WriteTo emits the code, then a length byte only for a variable operand that
 * has no prefix, then Operand, so Opcode must match Operand before writing.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmRecord : RecordBase
{
	private short opcode;
	private byte[] operand;
	private int operandLength;
	private SprmInfo sprm;

	public short Opcode
	{
		get
		{
			return opcode;
		}
		set
		{
			opcode = value;
		}
	}

	public byte[] Operand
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

	public SprmInfo Sprm
	{
		get
		{
			return sprm;
		}
		set
		{
			sprm = value;
			// Resets Opcode from the new descriptor's type, so Operand must be assigned to match
			// the prefix size this implies.
			Opcode = 0;
			if (sprm.xjh() == SprmInfo.SpraType.Variable)
			{
				Opcode = 1;
				SprmEnum sprmType = (SprmEnum)sprm.xje();
				if (sprmType == SprmEnum.sprmTDefTable)
				{
					Opcode = 2;
				}
			}
		}
	}

	internal SprmRecord()
	{
		sprm = new SprmInfo();
		// Goes through the setter, but opcode is forced back to 0 just below.
		Sprm = new SprmInfo();
		operand = null;
		opcode = 0;
	}

	internal byte[] GetData()
	{
		return Operand;
	}

	internal void SetData(byte[] data)
	{
		Operand = data;
	}

	internal short GetSize()
	{
		// Operand length plus two, e.g. a 3-byte operand gives 5; WriteTo subtracts the 2 again,
		// and a null Operand throws here.
		return (short)(Operand.Length + 2);
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		Sprm.__n5feceb66ffc86f38d952786c(reader);
		SprmInfo.SpraType type = Sprm.xjh();
		switch (type)
		{
			case SprmInfo.SpraType.ToggleOperand:
			case SprmInfo.SpraType.Byte1:
				operandLength = 1;
				break;
			case SprmInfo.SpraType.Byte2:
			case SprmInfo.SpraType.Byte24:
			case SprmInfo.SpraType.Byte25:
				operandLength = 2;
				break;
			case SprmInfo.SpraType.Byte3:
				operandLength = 3;
				break;
			case SprmInfo.SpraType.Byte4:
				operandLength = 4;
				break;
			case SprmInfo.SpraType.Variable:
				SprmEnum sprmType = (SprmEnum)Sprm.xje();
				switch (sprmType)
				{
					case SprmEnum.sprmPTIstdInfo:
					case SprmEnum.sprmPChgTabs:
					case SprmEnum.sprmTTableBorders80:
					case SprmEnum.sprmTTableBorders:
					case SprmEnum.sprmTBrcTopCv:
					case SprmEnum.sprmTBrcLeftCv:
					case SprmEnum.sprmTBrcBottomCv:
					case SprmEnum.sprmTBrcRightCv:
					case SprmEnum.sprmTCellPaddingDefault:
					case SprmEnum.sprmTDefTableShdRaw:
						// The length is peeked and the stream rewound one byte, so the prefix is
						// re-read into Operand: a prefix of 5 reads 6 bytes.
						operandLength = BinaryHelper.hnu(reader);
						reader.BaseStream.Position -= 1L;
						Opcode = 1;
						break;
					case SprmEnum.sprmTDefTable:
						// Two-byte prefix minus one, rewound two bytes: a prefix value of 10 gives
						// operandLength 9 and reads 11 bytes, prefix included.
						operandLength = BinaryHelper.hnw(reader) - 1;
						reader.BaseStream.Position -= 2L;
						Opcode = 2;
						break;
					default:
						operandLength = reader.ReadByte();
						reader.BaseStream.Position -= 1L;
						Opcode = 1;
						break;
				}
				break;
		}
		// For fixed-size types this switch leaves Opcode unchanged, so whatever value it already
		// held is added to the count.
		Operand = reader.ReadBytes(operandLength + Opcode);
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		SprmEnum sprmType = (SprmEnum)Sprm.xje();
		BinaryHelper.hnu(writer, (int)sprmType);
		SprmInfo.SpraType type = Sprm.xjh();
		if (type == SprmInfo.SpraType.Variable)
		{
			switch (sprmType)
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
					// The listed codes never get a length here, relying on the prefix already in
					// Operand.
					if (Opcode == 0)
					{
						BinaryHelper.hnu(writer, GetSize() - 2);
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
		// Equal when the descriptor codes match and the operand bytes match one for one; two null
		// operands count as equal.
		SprmRecord other = obj as SprmRecord;
		if (other == null)
		{
			return false;
		}
		if (Sprm.xje() != other.Sprm.xje())
		{
			return false;
		}
		if (Operand == null)
		{
			return other.Operand == null;
		}
		if (other.Operand == null)
		{
			return false;
		}
		if (Operand.Length != other.Operand.Length)
		{
			return false;
		}
		for (int index = 0; index < Operand.Length; index++)
		{
			if (Operand[index] != other.Operand[index])
			{
				return false;
			}
		}
		return true;
	}
}
