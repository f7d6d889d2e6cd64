/*
 * Holds one fixed-layout binary record of 28 bytes and moves it to and from a stream through the
 * Read and Write overrides of RecordBase. Write emits the fields in the same order Read consumes
 * them, so a layout change must be made in both methods. The second byte is split into a two-bit
 * value and five one-bit flags on read and packed back on write.
 */
using System.IO;

internal class ShapeRecord : RecordBase
{
	private int fileOffset;

	private byte kind;

	private byte flags;

	private bool flag04;

	private bool flag08;

	private bool flag10;

	private bool flag20;

	private bool flag40;

	private byte[] reserved;

	private byte width;

	private int reservedValue;

	private byte height;

	private byte depth;

	private byte trailing1;

	private byte trailing2;

	public int FileOffset
	{
		get
		{
			return this.fileOffset;
		}
		set
		{
			this.fileOffset = value;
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

	public byte Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	public byte Height
	{
		get
		{
			return this.height;
		}
		set
		{
			this.height = value;
		}
	}

	public byte Depth
	{
		get
		{
			return this.depth;
		}
		set
		{
			this.depth = value;
		}
	}

	protected override void Read(BinaryReader A_0)
	{
		this.fileOffset = A_0.ReadInt32();
		this.kind = A_0.ReadByte();
		// Example: a byte of 0x2D gives Flags 1 with flag04, flag08 and flag20 set, and Write
		// packs these back into 0x2D; bit 0x80 is not kept, so it is written back as zero.
		int bits = (int)A_0.ReadByte();
		this.flags = (byte)(bits & 3);
		this.flag04 = (bits & 4) == 4;
		this.flag08 = (bits & 8) == 8;
		this.flag10 = (bits & 16) == 16;
		this.flag20 = (bits & 32) == 32;
		this.flag40 = (bits & 64) == 64;
		this.reserved = new byte[9];
		for (int num = 0; num < this.reserved.Length; num++)
		{
			this.reserved[num] = A_0.ReadByte();
		}
		this.width = A_0.ReadByte();
		this.reservedValue = A_0.ReadInt32();
		// This four-byte value is read and discarded, and Write puts zero in its place.
		A_0.ReadInt32();
		this.height = A_0.ReadByte();
		this.depth = A_0.ReadByte();
		this.trailing1 = A_0.ReadByte();
		this.trailing2 = A_0.ReadByte();
	}

	protected override void Write(BinaryWriter A_0)
	{
		A_0.Write(this.fileOffset);
		A_0.Write(this.kind);
		A_0.Write((byte)(this.flags | (this.flag04 ? 4 : 0) | (this.flag08 ? 8 : 0) | (this.flag10 ? 16 : 0) | (this.flag20 ? 32 : 0) | (this.flag40 ? 64 : 0)));
		// reserved is only assigned in Read, so Write expects Read to have run on this instance
		// first.
		byte[] array = this.reserved;
		for (int num2 = 0; num2 < array.Length; num2++)
		{
			byte value = array[num2];
			A_0.Write(value);
		}
		A_0.Write(this.width);
		A_0.Write(this.reservedValue);
		A_0.Write(0);
		A_0.Write(this.height);
		A_0.Write(this.depth);
		A_0.Write(this.trailing1);
		A_0.Write(this.trailing2);
	}

	public ShapeRecord()
	{
	}
}
