/*
 * Holds one opcode record made of a SprmOperand that reads its own opcode, the raw data bytes, and
 * a count in my_sprm of length-prefix bytes kept inside the data. ReadFrom lets the operand read
 * first, then sizes the data from its SpraType, peeking and rewinding over any length prefix so
 * that the prefix lands in the data array. WriteTo writes the opcode as two bytes, adds a two-byte
 * length only for unlisted variable opcodes whose count is zero, and then writes the data.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmInstruction : RecordBase
{
	#region Properties

	public short GetArgument()
	{
		return my_sprm;
	}

	public void SetArgument(short value)
	{
		my_sprm = value;
	}

	public byte[] GetData()
	{
		return myOperand;
	}

	public void SetData(byte[] value)
	{
		myOperand = value;
	}

	public SprmOperand GetOperand()
	{
		return TableChgTabsValue;
	}

	/// <summary>
	/// Clears the count, then for Variable operands sets it to 2 for sprmTDefTable and to 1 for
	/// every other opcode; other types keep 0.
	/// </summary>
	public void SetOperand(SprmOperand value)
	{
		TableChgTabsValue = value;
		this.SetArgument(0);

		switch (value.GetSpraType())
		{
			case SprmOperand.SpraType.Variable:
				SprmEnum opCode = (SprmEnum)value.GetOpCode();
				// Proper handling of tabs related paragraph groups.
				if(opCode == SprmEnum.sprmPChgTabs)
					this.SetArgument(1);
				else
				{
					if(opCode == SprmEnum.sprmTDefTable)
						this.SetArgument(2);
					else
						this.SetArgument(1);
				}
				break;

			default:
				break;
		}
	}
	#endregion
	
	#region Members
	private short my_sprm;
	private byte[] myOperand;
	private int myiByteCount;
	private SprmOperand TableChgTabsValue;
	#endregion
	#region Constructors and Destructor

	internal SprmInstruction() 
	{
		TableChgTabsValue = new SprmOperand();
		SetOperand(new SprmOperand());
		myOperand = null;
		// Undoes any count that SetOperand set above, leaving a new instance at 0.
		my_sprm = 0;
	}

	#endregion
	#region Interface Implementation

	#endregion
	#region Methods and Eventhandlers

	internal byte[] GetDataCopy()
	{
		// Returns the stored array itself, so changes made to the result reach this instance.
		return GetData();
	}

	internal void ReplaceData(byte[] value)
	{
		SetData(value);
	}

	internal short GetSprmSize()
	{
		// Throws on null data; 3 data bytes give 5.
		return (short)(GetData().Length + 2);
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		// The operand must read first, because its SpraType and opcode decide how many bytes
		// follow.
		GetOperand().ReadFrom(reader);

		// work out how much memory we need to allocate based on the sprm that's been handed to us.
		switch ( GetOperand().GetSpraType() )
		{
			case SprmOperand.SpraType.ToggleOperand:
			case SprmOperand.SpraType.Byte1:
			{
				myiByteCount = 1;
			}
				break;

			case SprmOperand.SpraType.Byte2:
			case SprmOperand.SpraType.Byte24:
			case SprmOperand.SpraType.Byte25:
			{
				myiByteCount = 2;
			}
				break;

			case SprmOperand.SpraType.Variable:
			{
				SprmEnum sprmValue = (SprmEnum)GetOperand().GetOpCode();
				switch (sprmValue)
				{
					case SprmEnum.sprmPChgTabs:
					case SprmEnum.sprmPTIstdInfo:
					case SprmEnum.sprmTDefTableShdRaw:
					case SprmEnum.sprmTCellPaddingDefault:
					case SprmEnum.sprmTBrcLeftCv:
					case SprmEnum.sprmTBrcTopCv:
					case SprmEnum.sprmTBrcRightCv:
					case SprmEnum.sprmTBrcBottomCv:
					case SprmEnum.sprmTTableBorders:
					case SprmEnum.sprmTTableBorders80:
					{
						// Peeks the one-byte length and rewinds, so the final read takes that byte
						// plus the length; a length byte of 6 reads 7 bytes.
						myiByteCount = BinaryHelper.ReadByte(reader);
						reader.BaseStream.Position -= 1;
						SetArgument(1);
						break;
					}
					case SprmEnum.sprmTDefTable:
					{
						// Peeks a two-byte length and rewinds both bytes; the count is one less
						// and the final read adds 2, so a length of 16 reads 17 bytes.
						myiByteCount = BinaryHelper.ReadUInt16(reader) - 1;
						reader.BaseStream.Position -= 2;
						SetArgument(2);
						break;
					}
					default:
					{
						myiByteCount = reader.ReadByte();
						reader.BaseStream.Position -= 1;
						SetArgument(1);
						break;
					}
				}
				break;
			}
			case SprmOperand.SpraType.Byte4:
			{
				myiByteCount = 4; 
				break;
			}
			case SprmOperand.SpraType.Byte3:
			{
				myiByteCount = 3;
				break;
			}
		}

		// Fixed types leave the stored count unchanged, so it is added to their size; a type
		// matching no case keeps the previous byte count.
		SetData(reader.ReadBytes(myiByteCount + GetArgument()));
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		SprmEnum sprmValue = (SprmEnum)GetOperand().GetOpCode();
		BinaryHelper.WriteUInt16(writer, (int)sprmValue);
		SprmOperand.SpraType type = GetOperand().GetSpraType();
		switch (type)
		{
			default:
				break;
			case SprmOperand.SpraType.Variable:
				switch (sprmValue)
				{
					case SprmEnum.sprmPChgTabs:
					case SprmEnum.sprmPTIstdInfo:
					case SprmEnum.sprmTDefTable:
					case SprmEnum.sprmTDefTableShdRaw:
					case SprmEnum.sprmTCellPaddingDefault:
					case SprmEnum.sprmTBrcLeftCv:
					case SprmEnum.sprmTBrcTopCv:
					case SprmEnum.sprmTBrcRightCv:
					case SprmEnum.sprmTBrcBottomCv:
					case SprmEnum.sprmTTableBorders:
					case SprmEnum.sprmTTableBorders80:
					{
						// These opcodes get no separate length, since their prefix is already in
						// the data.
						break;
					}
					default:
					{
						// Other variable opcodes get an explicit two-byte length before the data,
						// equal to the data length, unless the data already holds its length byte.
						if (GetArgument() == 0)
							BinaryHelper.WriteUInt16(writer, GetSprmSize() - 2);
						break;
					}
				}
				break;
		}

		if(GetData() != null)
			writer.Write(GetData());
	}

	public override bool Equals(object obj)
	{
		// Only opcode and data bytes are compared; two instances with the same opcode and null
		// data are equal.
		SprmInstruction spr = obj as SprmInstruction;
		if(spr == null)
			return false;

		if(GetOperand().GetOpCode() != spr.GetOperand().GetOpCode())
			return false;

		if(GetData() == null || spr.GetData() == null)
		{
			if(GetData() != null)
				return false;
			return spr.GetData() == null;
		}
		else if(GetData().Length != spr.GetData().Length)
			return false;
		else
		{
			for(int i=0; i<GetData().Length; i++)
			{
				if(GetData()[i] != spr.GetData()[i])
					return false;
			}
		}

		return true;
	}

	#endregion

} // end of SprmInstruction
