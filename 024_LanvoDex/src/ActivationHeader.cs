/*
 * Reads and writes a fixed 28-byte header in one order: an int32 version, a level byte, a packed
 * flags byte, nine reserved bytes and a kind byte. These are followed by an int32 extent, an int32
 * that is skipped on read and written as zero, and four single bytes.
 */
using System.IO;

internal class ActivationHeader : RecordBase2
{
	private int version;

	private byte level;

	private byte mode;

	private bool flagBit2;

	private bool flagBit3;

	private bool flagBit4;

	private bool flagBit5;

	private bool flagBit6;

	private byte[] reserved;

	private byte kind;

	private int extent;

	private byte status;

	private byte channel;

	private byte trailingByte1;

	private byte trailingByte2;

	public int Version()
	{
		return version;
	}

	public void Version(int value)
	{
		version = value;
	}

	public byte Level()
	{
		return level;
	}

	public void Level(byte value)
	{
		level = value;
	}

	public byte Mode()
	{
		return mode;
	}

	public void Mode(byte value)
	{
		mode = value;
	}

	public byte Kind()
	{
		return kind;
	}

	public void Kind(byte value)
	{
		kind = value;
	}

	public byte Status()
	{
		return status;
	}

	public void Status(byte value)
	{
		status = value;
	}

	public byte Channel()
	{
		return channel;
	}

	public void Channel(byte value)
	{
		channel = value;
	}

	protected override void ReadCore(BinaryReader reader)
	{
		version = reader.ReadInt32();
		level = reader.ReadByte();
		int num2 = reader.ReadByte();
		// The low two bits hold mode and bits 2 to 6 hold single flags, while bit 7 is dropped and
		// so lost on rewrite. For 0x4D, mode is 1 and flagBit2, flagBit3 and flagBit6 are set.
		mode = (byte)(num2 & 3);
		flagBit2 = (num2 & 4) == 4;
		flagBit3 = (num2 & 8) == 8;
		flagBit4 = (num2 & 0x10) == 16;
		flagBit5 = (num2 & 0x20) == 32;
		flagBit6 = (num2 & 0x40) == 64;
		reserved = new byte[9];
		for (int num = 0; num < reserved.Length; num++)
		{
			reserved[num] = reader.ReadByte();
		}
		kind = reader.ReadByte();
		extent = reader.ReadInt32();
		reader.ReadInt32();
		status = reader.ReadByte();
		channel = reader.ReadByte();
		trailingByte1 = reader.ReadByte();
		trailingByte2 = reader.ReadByte();
	}

	protected override void WriteCore(BinaryWriter writer)
	{
		writer.Write(version);
		writer.Write(level);
		// Mode is OR-ed in without masking, so it must stay within 0 to 3 or it would set flag
		// bits.
		writer.Write((byte)(mode | (flagBit2 ? 4 : 0) | (flagBit3 ? 8 : 0) | (flagBit4 ? 16 : 0) | (flagBit5 ? 32 : 0) | (flagBit6 ? 64 : 0)));
		// Only ReadCore allocates reserved, so writing expects a prior read.
		byte[] array = reserved;
		for (int num = 0; num < array.Length; num++)
		{
			byte value = array[num];
			writer.Write(value);
		}
		writer.Write(kind);
		writer.Write(extent);
		writer.Write(0);
		writer.Write(status);
		writer.Write(channel);
		writer.Write(trailingByte1);
		writer.Write(trailingByte2);
	}
}
