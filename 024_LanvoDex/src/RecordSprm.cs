/*
 * Reads and writes a fixed 28-byte record: a 32-bit id, a kind byte, a packed flags byte, nine
 * reserved bytes kept verbatim, a tag, a 32-bit number, a 32-bit field dropped on read and written
 * back as zero, then four single bytes. ReadFrom and WriteTo use the same order, so a round trip
 * keeps every field except that dropped one and bit 7 of the flags byte.
 */
using System.IO;

internal class RecordSprm : RecordBase
{
	private int id;

	private byte kind;

	private byte mode;

	private bool flag2;

	private bool flag3;

	private bool flag4;

	private bool flag5;

	private bool flag6;

	private byte[] reservedBytes = new byte[9];

	private byte tag;

	private int number;

	private byte level;

	private byte span;

	private byte extra1;

	private byte extra2;

	public int Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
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

	public byte Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	public byte Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}

	public byte Span
	{
		get
		{
			return span;
		}
		set
		{
			span = value;
		}
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		id = reader.ReadInt32();
		kind = reader.ReadByte();
		// Bits 0-1 give mode and bits 2-6 the five flags; for example 0x2D gives mode 1 with
		// flag2, flag3 and flag5 set.
		int flags = reader.ReadByte();
		mode = (byte)(flags & 3);
		flag2 = (flags & 4) == 4;
		flag3 = (flags & 8) == 8;
		flag4 = (flags & 0x10) == 16;
		flag5 = (flags & 0x20) == 32;
		flag6 = (flags & 0x40) == 64;
		reservedBytes = new byte[9];
		for (int i = 0; i < reservedBytes.Length; i++)
		{
			reservedBytes[i] = reader.ReadByte();
		}
		tag = reader.ReadByte();
		number = reader.ReadInt32();
		reader.ReadInt32();
		level = reader.ReadByte();
		span = reader.ReadByte();
		extra1 = reader.ReadByte();
		extra2 = reader.ReadByte();
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(kind);
		// Mode is OR'd in unmasked, so it has to stay within 0-3 or it would set flag bits.
		writer.Write((byte)(mode | (flag2 ? 4 : 0) | (flag3 ? 8 : 0) | (flag4 ? 16 : 0) | (flag5 ? 32 : 0) | (flag6 ? 64 : 0)));
		foreach (byte b in reservedBytes)
		{
			writer.Write(b);
		}
		writer.Write(tag);
		writer.Write(number);
		writer.Write(0);
		writer.Write(level);
		writer.Write(span);
		writer.Write(extra1);
		writer.Write(extra2);
	}
}
