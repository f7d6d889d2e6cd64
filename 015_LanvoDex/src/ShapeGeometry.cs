/*
 * Reads and writes a fixed 28-byte record: a 32-bit width, 32-bit flags, nine 16-bit adjustments,
 * a bit-packed flag byte and one reserved byte. Write emits the fields in the same order Read
 * consumes them.
 */
using System.IO;

internal class ShapeGeometry : RecordBase2
{
	private ShapeVertex[] vertices;

	private int width;

	private uint flags;

	private short[] adjustments;

	private bool isClosed;

	private bool hasVerticalText;

	private bool isFilled;

	private byte reserved;

	public ShapeVertex[] Vertices
	{
		get
		{
			return vertices;
		}
	}

	public int Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	public uint Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}

	public short[] Adjustments
	{
		get
		{
			return adjustments;
		}
		set
		{
			adjustments = value;
		}
	}

	public bool IsClosed
	{
		get
		{
			return isClosed;
		}
		set
		{
			isClosed = value;
		}
	}

	public bool IsFilled
	{
		get
		{
			return isFilled;
		}
		set
		{
			isFilled = value;
		}
	}

	protected override void Read(BinaryReader A_0)
	{
		width = A_0.ReadInt32();
		flags = A_0.ReadUInt32();
		adjustments = new short[9];
		for (int i = 0; i < adjustments.Length; i++)
		{
			adjustments[i] = A_0.ReadInt16();
		}
		// Bit 0x01 sets IsClosed, 0x04 vertical text and 0x10 IsFilled, so 0x11 gives a closed,
		// filled shape.
		byte b = A_0.ReadByte();
		isClosed = (b & 1) == 1;
		// A closed shape gets one vertex slot and an open one gets nine; the slots stay null here.
		if (isClosed)
		{
			vertices = new ShapeVertex[1];
		}
		else
		{
			vertices = new ShapeVertex[9];
		}
		hasVerticalText = (b & 4) != 0;
		isFilled = (b & 0x10) != 0;
		reserved = A_0.ReadByte();
	}

	protected override void Write(BinaryWriter A_0)
	{
		A_0.Write(width);
		A_0.Write(flags);
		// Every element is written, so the record stays 28 bytes only while Adjustments holds nine
		// values.
		short[] array = adjustments;
		foreach (short value in array)
		{
			A_0.Write(value);
		}
		A_0.Write((byte)(((isClosed ? 1 : 0) | (hasVerticalText ? 4 : 0) | (isFilled ? 16 : 0)) & 0xFF));
		A_0.Write(reserved);
	}
}
