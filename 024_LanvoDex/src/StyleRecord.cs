/*
 * Reads and writes a fixed 28-byte style entry field by field in one order, so ReadFrom and
 * WriteTo must change together. One byte packs a two-bit level with five flags. Nine reserved
 * bytes and two tail bytes are carried through unchanged.
 */
using System.IO;

internal class StyleRecord : RecordBase
{
	private int id;
	private byte kind;
	private byte level;
	/// <summary>
	/// These five flags are bits 2 through 6 of the packed byte; bit 7 is not kept and is written
	/// back as 0.
	/// </summary>
	private bool hasFlag04;
	private bool hasFlag08;
	private bool hasFlag10;
	private bool hasFlag20;
	private bool hasFlag40;
	private byte[] reserved;
	private byte count;
	private int extendedValue;
	private byte mode;
	private byte align;
	private byte tailByte1;
	private byte tailByte2;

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

	public byte Count
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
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

	public byte Align
	{
		get
		{
			return align;
		}
		set
		{
			align = value;
		}
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		id = reader.ReadInt32();
		kind = reader.ReadByte();
		// Example: 0x2D gives level 1 with the 0x04, 0x08 and 0x20 flags set.
		int bits = reader.ReadByte();
		level = (byte)(bits & 3);
		hasFlag04 = (bits & 4) == 4;
		hasFlag08 = (bits & 8) == 8;
		hasFlag10 = (bits & 16) == 16;
		hasFlag20 = (bits & 32) == 32;
		hasFlag40 = (bits & 64) == 64;
		reserved = new byte[9];
		for (int index = 0; index < reserved.Length; index++)
		{
			reserved[index] = reader.ReadByte();
		}
		count = reader.ReadByte();
		extendedValue = reader.ReadInt32();
		// This int is discarded on read and written as 0, so its value does not survive a round
		// trip.
		reader.ReadInt32();
		mode = reader.ReadByte();
		align = reader.ReadByte();
		tailByte1 = reader.ReadByte();
		tailByte2 = reader.ReadByte();
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(kind);
		// Level is ORed in unmasked, so it must stay within 0 to 3 or it will set flag bits.
		writer.Write((byte)(level | (hasFlag04 ? 4 : 0) | (hasFlag08 ? 8 : 0) | (hasFlag10 ? 16 : 0) | (hasFlag20 ? 32 : 0) | (hasFlag40 ? 64 : 0)));
		// reserved is only created by ReadFrom, so writing a record that was never read throws.
		byte[] bytes = reserved;
		for (int index = 0; index < bytes.Length; index++)
		{
			writer.Write(bytes[index]);
		}
		writer.Write(count);
		writer.Write(extendedValue);
		writer.Write(0);
		writer.Write(mode);
		writer.Write(align);
		writer.Write(tailByte1);
		writer.Write(tailByte2);
	}

	public StyleRecord()
	{
	}
}
