/*
 * Reads and writes a fixed-layout record made of an int identifier, a uint size, nine 16-bit
 * values, one flag byte and one trailing byte, and exposes the decoded fields as properties. Read
 * also sizes the children array, but nothing in this class fills it or writes it out.
 */
using System.Drawing;
using System.IO;

internal class ShapeGroupRecord : RecordBase
{
	public ChildRecord[] Children
	{
		get
		{
			return this.children;
		}
	}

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

	public uint Size
	{
		get
		{
			return this.size;
		}
		set
		{
			this.size = value;
		}
	}

	public short[] Values
	{
		get
		{
			return this.values;
		}
		set
		{
			this.values = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		set
		{
			this.isLocked = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	protected override void Read(BinaryReader A_0)
	{
		this.identifier = A_0.ReadInt32();
		this.size = A_0.ReadUInt32();
		this.values = new short[9];
		for (int i = 0; i < this.values.Length; i++)
		{
			this.values[i] = A_0.ReadInt16();
		}
		// Only bits 1, 4 and 16 of this byte are kept. For example, 0x15 reads as locked, fixed
		// and visible. Any other bits are not stored, and Write emits only those three.
		byte b = A_0.ReadByte();
		this.isLocked = ((b & 1) == 1);
		// The slots are allocated but left null: one slot when the locked bit is set, nine
		// otherwise.
		if (this.isLocked)
		{
			this.children = new ChildRecord[1];
		}
		else
		{
			this.children = new ChildRecord[9];
		}
		this.isFixed = ((b & 4) == 4);
		this.isVisible = ((b & 16) == 16);
		this.extraFlags = A_0.ReadByte();
	}

	protected override void Write(BinaryWriter A_0)
	{
		A_0.Write(this.identifier);
		A_0.Write(this.size);
		short[] array = this.values;
		for (int i = 0; i < array.Length; i++)
		{
			A_0.Write(array[i]);
		}
		A_0.Write((byte)((this.isLocked ? 1 : 0) | (this.isFixed ? 4 : 0) | (this.isVisible ? 16 : 0)));
		A_0.Write(this.extraFlags);
	}

	private int identifier;

	private uint size;

	private short[] values;

	private bool isLocked = false;

	private bool isFixed = false;

	private bool isVisible = false;

	private byte extraFlags = 0;

	private ChildRecord[] children;
}
