/*
 * Reads and writes a fixed 28-byte record: an int identifier, a kind byte, a packed flag byte,
 * nine reserved bytes, a count byte, an int data field, an ignored int and four trailing bytes.
 * WriteCore emits the fields in the same order as ReadCore, so a record that was read writes back
 * the same apart from the parts it does not keep.
 */
using System;
using System.Web;
using System.IO;

internal class StyleRecord : RecordBase2
{
	private int identifier;

	private byte kind;

	private byte flags;

	private bool hasFlag4;

	private bool hasFlag8;

	private bool hasFlag16;

	private bool hasFlag32;

	private bool hasFlag64;

	private byte[] reserved;

	private byte count;

	private int data;

	private byte weight;

	private byte extent;

	private byte extra1;

	private byte extra2;

	public int Identifier
	{
		get
		{
			return this.identifier;
		}
		set
		{
			this.identifier = value;
		}
	}

	public byte Kind
	{
		get
		{
			return this.kind;
		}
		set
		{
			this.kind = value;
		}
	}

	public byte Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	public byte Count
	{
		get
		{
			return this.count;
		}
		set
		{
			this.count = value;
		}
	}

	public byte Weight
	{
		get
		{
			return this.weight;
		}
		set
		{
			this.weight = value;
		}
	}

	public byte Extent
	{
		get
		{
			return this.extent;
		}
		set
		{
			this.extent = value;
		}
	}

	protected override void ReadCore(BinaryReader A_0)
	{
		this.identifier = A_0.ReadInt32();
		this.kind = A_0.ReadByte();
		int num = A_0.ReadByte();
		// Bits 0–1 go to flags and bits 2–6 to the booleans; bit 7 is dropped and written back as
		// 0. For example, 45 gives flags 1 with hasFlag4, hasFlag8 and hasFlag32 set, and it
		// repacks to 45.
		this.flags = (byte)(num & 3);
		this.hasFlag4 = ((num & 4) == 4);
		this.hasFlag8 = ((num & 8) == 8);
		this.hasFlag16 = ((num & 16) == 16);
		this.hasFlag32 = ((num & 32) == 32);
		this.hasFlag64 = ((num & 64) == 64);
		this.reserved = new byte[9];
		for (int i = 0; i < this.reserved.Length; i++)
		{
			this.reserved[i] = A_0.ReadByte();
		}
		this.count = A_0.ReadByte();
		this.data = A_0.ReadInt32();
		// This int is discarded on read and written back as zero.
		A_0.ReadInt32();
		this.weight = A_0.ReadByte();
		this.extent = A_0.ReadByte();
		this.extra1 = A_0.ReadByte();
		this.extra2 = A_0.ReadByte();
	}

	protected override void WriteCore(BinaryWriter A_0)
	{
		A_0.Write(this.identifier);
		A_0.Write(this.kind);
		A_0.Write((byte)(this.flags | ((!this.hasFlag4) ? 0 : 4) | ((!this.hasFlag8) ? 0 : 8) | ((!this.hasFlag16) ? 0 : 16) | ((!this.hasFlag32) ? 0 : 32) | ((!this.hasFlag64) ? 0 : 64)));
		// reserved is only allocated in ReadCore, so WriteCore expects a read to have happened
		// first.
		byte[] array = this.reserved;
		for (int i = 0; i < array.Length; i++)
		{
			byte value = array[i];
			A_0.Write(value);
		}
		A_0.Write(this.count);
		A_0.Write(this.data);
		A_0.Write(0);
		A_0.Write(this.weight);
		A_0.Write(this.extent);
		A_0.Write(this.extra1);
		A_0.Write(this.extra2);
	}
}
