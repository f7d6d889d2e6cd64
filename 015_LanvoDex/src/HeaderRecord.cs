/*
 * Reads and writes a fixed 28-byte record: a 32-bit identifier, a kind byte, a packed flags byte,
 * nine opaque bytes, a category byte, a 32-bit extra value, a 32-bit field that is skipped on read
 * and written as zero, then status, mode and two trailing bytes. Both directions visit the fields
 * in the same order, so a read followed by a write reproduces the input except for that zeroed
 * field and bit 128 of the flags byte.
 */
using System.IO;

internal class HeaderRecord : SerializableBase
{
	private int identifier;
	private byte kind;
	private byte level;
	private bool flag4;
	private bool flag8;
	private bool flag16;
	private bool flag32;
	private bool flag64;
	private byte[] reservedBytes;
	private byte category;
	private int extraValue;
	private byte status;
	private byte mode;
	private byte trailer1;
	private byte trailer2;

	public int GetIdentifier()
	{
		return identifier;
	}

	public void SetIdentifier(int value)
	{
		identifier = value;
	}

	public byte GetKind()
	{
		return kind;
	}

	public void SetKind(byte value)
	{
		kind = value;
	}

	public byte GetLevel()
	{
		return level;
	}

	public void SetLevel(byte value)
	{
		level = value;
	}

	public byte GetCategory()
	{
		return category;
	}

	public void SetCategory(byte value)
	{
		category = value;
	}

	public byte GetStatus()
	{
		return status;
	}

	public void SetStatus(byte value)
	{
		status = value;
	}

	public byte GetMode()
	{
		return mode;
	}

	public void SetMode(byte value)
	{
		mode = value;
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		identifier = reader.ReadInt32();
		kind = reader.ReadByte();
		// Bits 0–1 hold the level and bits 2–6 the five flags; for 45 (32+8+4+1) the level is 1
		// and flag4, flag8 and flag32 are set.
		int flags = reader.ReadByte();
		level = (byte)(flags & 3);
		flag4 = (flags & 4) == 4;
		flag8 = (flags & 8) == 8;
		flag16 = (flags & 16) == 16;
		flag32 = (flags & 32) == 32;
		flag64 = (flags & 64) == 64;
		reservedBytes = new byte[9];
		for (int i = 0; i < reservedBytes.Length; i++)
		{
			reservedBytes[i] = reader.ReadByte();
		}
		category = reader.ReadByte();
		extraValue = reader.ReadInt32();
		reader.ReadInt32();
		status = reader.ReadByte();
		mode = reader.ReadByte();
		trailer1 = reader.ReadByte();
		trailer2 = reader.ReadByte();
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		writer.Write(identifier);
		writer.Write(kind);
		// Level is ORed in unmasked, so it must stay within 0–3 to leave the flag bits untouched.
		writer.Write((byte)(level | (flag4 ? 4 : 0) | (flag8 ? 8 : 0) | (flag16 ? 16 : 0) | (flag32 ? 32 : 0) | (flag64 ? 64 : 0)));
		foreach (byte value in reservedBytes)
		{
			writer.Write(value);
		}
		writer.Write(category);
		writer.Write(extraValue);
		writer.Write(0);
		writer.Write(status);
		writer.Write(mode);
		writer.Write(trailer1);
		writer.Write(trailer2);
	}

	public HeaderRecord() { }
}
