/*
 * Reads and writes a fixed-layout record: an int, a uint, nine shorts, a flag byte and a reserved
 * byte. WriteFields mirrors ReadFields field for field, and ReadFields also sizes the Options
 * array from the hidden bit.
 */
using System.IO;

internal class ListLevelInfo : RecordBase
{
	private int frameCount;

	private uint styleFlags;

	private short[] values;

	private bool isHidden;

	private bool isLocked;

	private bool isFilled;

	private byte reservedByte;

	private ListItemSpec[] options;

	public ListLevelInfo()
	{
	}

	public ListItemSpec[] Options
	{
		get
		{
			return this.options;
		}
	}

	public int FrameCount
	{
		get
		{
			return this.frameCount;
		}
		set
		{
			this.frameCount = value;
		}
	}

	public uint StyleFlags
	{
		get
		{
			return this.styleFlags;
		}
		set
		{
			this.styleFlags = value;
		}
	}

	public short[] Values
	{
		get
		{
			return this.values;
		}
		set
		{
			this.values = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return this.isHidden;
		}
		set
		{
			this.isHidden = value;
		}
	}

	public bool IsFilled
	{
		get
		{
			return this.isFilled;
		}
		set
		{
			this.isFilled = value;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		this.frameCount = reader.ReadInt32();
		this.styleFlags = reader.ReadUInt32();
		// Reading always fills exactly nine values, while WriteFields writes as many shorts as the
		// array holds.
		this.values = new short[9];
		for (int num = 0; num != this.values.Length; num++)
		{
			this.values[num] = reader.ReadInt16();
		}
		// Bit 0 means hidden, bit 2 locked and bit 4 filled, so 0x15 sets all three. Other bits
		// are not stored and come back as zero on write.
		byte b = reader.ReadByte();
		this.isHidden = ((b & 1) == 1);
		// Options is only sized here, with one slot when hidden and nine otherwise. Its entries
		// stay null.
		if (this.isHidden)
		{
			this.options = new ListItemSpec[1];
		}
		else
		{
			this.options = new ListItemSpec[9];
		}
		this.isLocked = ((b & 4) == 4);
		this.isFilled = ((b & 16) == 16);
		this.reservedByte = reader.ReadByte();
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(this.frameCount);
		writer.Write(this.styleFlags);
		short[] array = this.values;
		for (int i = 0; i < array.Length; i++)
		{
			short value = array[i];
			writer.Write(value);
		}
		writer.Write((byte)(((!this.isHidden) ? 0 : 1) | ((!this.isLocked) ? 0 : 4) | ((!this.isFilled) ? 0 : 16)));
		// reservedByte is written back as it was read, and it is zero for an object that was never
		// read.
		writer.Write(this.reservedByte);
	}
}
