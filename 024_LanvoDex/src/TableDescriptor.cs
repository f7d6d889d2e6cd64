/// <summary>
/// Reads and writes a fixed 28-byte record. It holds a 32-bit offset, a kind byte, a flag byte
/// split into a 2-bit mode and five booleans, nine opaque bytes, an index byte, a 32-bit value, a
/// skipped 32-bit field and four trailing bytes. Write mirrors Read field for field, except that
/// the skipped field and flag bit 7 come out as zero.
/// </summary>
internal class TableDescriptor : SerializableRecord
{
	private int offset;

	private byte kind;

	private byte mode;

	private bool flag2;

	private bool flag3;

	private bool flag4;

	private bool flag5;

	private bool flag6;

	private byte[] data;

	private byte index;

	private int value;

	private byte detail;

	private byte extent;

	private byte extra1;

	private byte extra2;

	public int Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public byte Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	public byte Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
		}
	}

	public byte Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public byte Detail
	{
		get
		{
			return detail;
		}
		set
		{
			detail = value;
		}
	}

	public byte Extent
	{
		get
		{
			return extent;
		}
		set
		{
			extent = value;
		}
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		offset = reader.ReadInt32();
		kind = reader.ReadByte();
		int flags = reader.ReadByte();
		// Bits 0-1 give mode and bits 2-6 the flags, and bit 7 is dropped; for example 0x4D gives
		// mode 1 with flag2, flag3 and flag6 set.
		mode = (byte)(flags & 3);
		flag2 = ((flags & 4) == 4);
		flag3 = ((flags & 8) == 8);
		flag4 = ((flags & 0x10) == 16);
		flag5 = ((flags & 0x20) == 32);
		flag6 = ((flags & 0x40) == 64);
		data = new byte[9];
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = reader.ReadByte();
		}
		index = reader.ReadByte();
		value = reader.ReadInt32();
		// This 32-bit field is read and discarded, and Write puts 0 in its place.
		reader.ReadInt32();
		detail = reader.ReadByte();
		extent = reader.ReadByte();
		extra1 = reader.ReadByte();
		extra2 = reader.ReadByte();
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		writer.Write(offset);
		writer.Write(kind);
		// Mode is ORed in without masking, so it must stay within 0-3 or it sets flag bits.
		writer.Write((byte)(mode | (flag2 ? 4 : 0) | (flag3 ? 8 : 0) | (flag4 ? 16 : 0) | (flag5 ? 32 : 0) | (flag6 ? 64 : 0)));
		// data is only assigned in Read, so Write needs Read to have run first.
		byte[] array = data;
		for (int i = 0; i < array.Length; i++)
		{
			byte b = array[i];
			writer.Write(b);
		}
		writer.Write(index);
		writer.Write(value);
		writer.Write(0);
		writer.Write(detail);
		writer.Write(extent);
		writer.Write(extra1);
		writer.Write(extra2);
	}

	public TableDescriptor()
	{
	}
}
