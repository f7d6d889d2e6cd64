/*
 * Maps a fixed binary header layout onto fields: a 32-bit count, a kind byte, a packed
 * level-and-flags byte, nine reserved bytes, mode, a 32-bit size, a discarded 32-bit slot and four
 * trailing bytes. Write emits them in the same order that Read consumes them, so the two methods
 * must change together.
 */
using System.IO;

internal partial class DrawingHeader : RecordBase
{
	public int GetCount()
	{
		return this.count;
	}

	public void SetCount(int A_0)
	{
		this.count = A_0;
	}

	public byte GetKind()
	{
		return kind;
	}

	public void SetKind(byte A_0)
	{
		this.kind = A_0;
	}

	public byte GetLevel()
	{
		return this.level;
	}

	public void SetLevel(byte A_0)
	{
		this.level = A_0;
	}

	public byte GetMode()
	{
		return mode;
	}

	public void SetMode(byte A_0)
	{
		this.mode = A_0;
	}

	public byte GetFlags()
	{
		return this.flags;
	}

	public void SetFlags(byte A_0)
	{
		this.flags = A_0;
	}

	public byte GetMarker()
	{
		return marker;
	}

	public void SetMarker(byte A_0)
	{
		this.marker = A_0;
	}

	protected override void Read(BinaryReader A_0)
	{
		count = A_0.ReadInt32();
		kind = A_0.ReadByte();
		// In the packed byte, bits 0 and 1 give level (0 to 3) and bits 2 to 6 each set one flag;
		// for example, 0x2D gives level 1 with option4, option8 and option32 set.
		int b = A_0.ReadByte();
		level = (byte)(b & 3);
		option4 = (b & 4) == 4;
		option8 = (b & 8) == 8;
		option16 = (b & 0x10) == 0x10;
		option32 = (b & 0x20) == 0x20;
		option64 = (b & 0x40) == 0x40;
		reserved = new byte[9];
		for (int i = 0; i < reserved.Length; i++)
		{
			reserved[i] = A_0.ReadByte();
		}
		mode = A_0.ReadByte();
		size = A_0.ReadInt32();
		// This 32-bit slot is read and dropped, and Write fills it with zero.
		A_0.ReadInt32();
		flags = A_0.ReadByte();
		marker = A_0.ReadByte();
		unknown1 = A_0.ReadByte();
		unknown2 = A_0.ReadByte();
	}

	protected override void Write(BinaryWriter A_0)
	{
		A_0.Write(count);
		A_0.Write(kind);
		// Rebuilds the packed byte by OR-ing level with the bit of each set flag, reversing the
		// split done in Read.
		int num = (level | (option4 ? 4 : 0) | (option8 ? 8 : 0) | (option16 ? 16 : 0) | (option32 ? 32 : 0) | (option64 ? 64 : 0));
		A_0.Write((byte)num);
		byte[] array = reserved;
		for (int i = 0; i < array.Length; i++)
		{
			byte value = array[i];
			A_0.Write(value);
		}
		A_0.Write(mode);
		A_0.Write(size);
		A_0.Write(0);
		A_0.Write(flags);
		A_0.Write(marker);
		A_0.Write(unknown1);
		A_0.Write(unknown2);
	}

	public DrawingHeader()
	{
	}
}
