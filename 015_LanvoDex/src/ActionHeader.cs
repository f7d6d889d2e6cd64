/*
 * Reads and writes a fixed-layout binary header: a 32-bit id, a version byte, a packed flags byte,
 * nine reserved bytes, a kind byte, two 32-bit values and four parameter bytes. Read and Write
 * walk the fields in the same order, so a header that is read and then written keeps that layout.
 * The second 32-bit value is dropped on read and written back as zero.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class ActionHeader : BinaryRecord
{
	private int id;

	private byte version;

	private byte mode;

	private bool flag2;

	private bool flag3;

	private bool flag4;

	private bool flag5;

	private bool flag6;

	private byte[] reserved;

	private byte kind;

	private int extra;

	private byte param1;

	private byte param2;

	private byte param3;

	private byte param4;

	[CompilerGenerated]
	public int Id() => id;

	[CompilerGenerated]
	public void SetId(int value)
	{
		id = value;
	}

	[CompilerGenerated]
	public byte Version() => version;

	[CompilerGenerated]
	public void SetVersion(byte value)
	{
		version = value;
	}

	[CompilerGenerated]
	public byte Mode() => mode;

	[CompilerGenerated]
	public void SetMode(byte value)
	{
		mode = value;
	}

	[CompilerGenerated]
	public byte Kind() => kind;

	[CompilerGenerated]
	public void SetKind(byte value)
	{
		kind = value;
	}

	[CompilerGenerated]
	public byte Param1() => param1;

	[CompilerGenerated]
	public void SetParam1(byte value)
	{
		param1 = value;
	}

	[CompilerGenerated]
	public byte Param2() => param2;

	[CompilerGenerated]
	public void SetParam2(byte value)
	{
		param2 = value;
	}

	protected override void Read(BinaryReader reader)
	{
		id = reader.ReadInt32();
		version = reader.ReadByte();
		byte flags = reader.ReadByte();
		// The low two bits give mode (0 to 3) and bits 2 to 6 give the five booleans; for example
		// flags 0x2D yields mode 1 with flag2, flag3 and flag5 set, and bit 7 is not kept.
		mode = (byte)(flags & 3u);
		flag2 = (flags & 4) == 4;
		flag3 = (flags & 8) == 8;
		flag4 = (flags & 0x10) == 16;
		flag5 = (flags & 0x20) == 32;
		flag6 = (flags & 0x40) == 64;
		// The nine reserved bytes are stored so that Write can emit them unchanged.
		reserved = new byte[9];
		for (int i = 0; i < reserved.Length; i++)
		{
			reserved[i] = reader.ReadByte();
		}
		kind = reader.ReadByte();
		extra = reader.ReadInt32();
		// This value is read only to advance the stream past it; Write puts a zero in its place.
		reader.ReadInt32();
		param1 = reader.ReadByte();
		param2 = reader.ReadByte();
		param3 = reader.ReadByte();
		param4 = reader.ReadByte();
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(version);
		// Mode is OR-ed in without masking, so it must stay within 0 to 3 or it will change the
		// flag bits above it.
		writer.Write((byte)(mode | (flag2 ? 4 : 0) | (flag3 ? 8 : 0) | (flag4 ? 16 : 0) | (flag5 ? 32 : 0) | (flag6 ? 64 : 0)));
		byte[] array = reserved;
		foreach (byte value in array)
		{
			writer.Write(value);
		}
		writer.Write(kind);
		writer.Write(extra);
		writer.Write(0);
		writer.Write(param1);
		writer.Write(param2);
		writer.Write(param3);
		writer.Write(param4);
	}
}
