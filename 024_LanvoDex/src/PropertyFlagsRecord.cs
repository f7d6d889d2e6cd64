/*
 * Reads and writes a fixed-layout record: an int position, a level byte, a flags byte split into a
 * two-bit kind and five single-bit flags, nine reserved bytes, then further ints and bytes. Write
 * emits the fields in the order Read consumes them.
 */
using System.IO;

internal class PropertyFlagsRecord : RecordBase
{
	private int position;
	private byte level;
	private byte kind;
	private bool flagBit2;
	private bool flagBit3;
	private bool flagBit4;
	private bool flagBit5;
	private bool flagBit6;
	private byte[] reserved;
	private byte extra;
	private int data;
	private byte tag;
	private byte mode;
	private byte trailingByte1;
	private byte trailingByte2;

	public int Position
	{
		get { return position; }
		set { this.position = value; }
	}

	public byte Level
	{
		get { return level; }
		set { this.level = value; }
	}

	public byte Kind
	{
		get { return kind; }
		set { this.kind = value; }
	}

	public byte Extra
	{
		get { return extra; }
		set { this.extra = value; }
	}

	public byte Tag
	{
		get { return tag; }
		set { this.tag = value; }
	}

	public byte Mode
	{
		get { return mode; }
		set { this.mode = value; }
	}

	protected override void Read(BinaryReader reader)
	{
		position = reader.ReadInt32();
		level = reader.ReadByte();
		int flags = reader.ReadByte();
		// Bits 0-1 give kind (0-3), bits 2-6 each set one flag, and bit 7 is dropped; a flags byte
		// of 0x85 gives kind 1, flagBit2 true and the other flags false.
		kind = (byte) (flags & 3);
		flagBit2 = (flags & 4) == 4;
		flagBit3 = (flags & 8) == 8;
		flagBit4 = (flags & 16) == 16;
		flagBit5 = (flags & 32) == 32;
		flagBit6 = (flags & 64) == 64;
		reserved = new byte[9];
		for (int i = 0; i < reserved.Length; i++)
		{
			reserved[i] = reader.ReadByte();
		}
		extra = reader.ReadByte();
		data = reader.ReadInt32();
		// This int is read and discarded; Write puts zero in its place.
		reader.ReadInt32();
		tag = reader.ReadByte();
		mode = reader.ReadByte();
		trailingByte1 = reader.ReadByte();
		trailingByte2 = reader.ReadByte();
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(position);
		writer.Write(level);
		// Rebuilds the flags byte. Kind is ORed in unmasked, so it must stay within 0-3 or it will
		// set flag bits.
		writer.Write((byte) (kind | (flagBit2 ? 4 : 0) | (flagBit3 ? 8 : 0) | (flagBit4 ? 16 : 0) | (flagBit5 ? 32 : 0) | (flagBit6 ? 64 : 0)));
		foreach (byte b in reserved)
		{
			writer.Write(b);
		}
		writer.Write(extra);
		writer.Write(data);
		writer.Write(0);
		writer.Write(tag);
		writer.Write(mode);
		writer.Write(trailingByte1);
		writer.Write(trailingByte2);
	}

	public PropertyFlagsRecord()
	{
	}
}
