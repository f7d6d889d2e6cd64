/*
 * Reads and writes a fixed 18-byte record of nine 16-bit little-endian words. Six words are kept:
 * version, flags, length and three signed coordinates. The other three are discarded on reading
 * and filled with constants on writing.
 */
using System;
using System.IO;

class HeaderRecord2
	:SerializableBase
{
	#region Statics

	#endregion

	#region Fields

	private ushort version;
	private ushort flags;
	private ushort length;
	private short left;
	private short top;
	private short right;

	#endregion

	#region Properties

	internal ushort Version()
	{
		return this.version;
	}

	internal void Version(ushort value)
	{
		this.version = value;
	}

	internal ushort Flags()
	{
		return this.flags;
	}

	internal ushort Length()
	{
		return this.length;
	}

	internal void Length(ushort value)
	{
		this.length = value;
	}

	internal short Left()
	{
		return this.left;
	}

	internal void Left(short value)
	{
		this.left = value;
	}

	internal short Top()
	{
		return this.top;
	}

	internal void Top(short value)
	{
		this.top = value;
	}

	internal short Right()
	{
		return this.right;
	}

	internal void Right(short value)
	{
		this.right = value;
	}

	#endregion

	#region Constructors
	#endregion

	#region Methods

	protected override void Deserialize(BinaryReader reader)
	{
		this.Version(reader.ReadUInt16());
		// Flags has no setter, so this read is the only place in the class that sets it; a new
		// instance writes 0.
		this.flags = reader.ReadUInt16();
		// The third word is skipped; Serialize writes 1 there whatever was read.
		reader.ReadUInt16();
		this.Length(reader.ReadUInt16());
		// Words five and six are also discarded; on output they become 0xf and 0.
		reader.ReadUInt16();
		reader.ReadUInt16();
		this.Left(reader.ReadInt16());
		this.Top(reader.ReadInt16());
		this.Right(reader.ReadInt16());
	}

	protected override void Serialize(BinaryWriter writer)
	{
		writer.Write(this.Version());
		writer.Write(this.Flags());
		writer.Write((short)1);
		writer.Write(this.Length());
		writer.Write((ushort)0xf);
		writer.Write((ushort)0);
		writer.Write(this.Left());
		writer.Write(this.Top());
		writer.Write(this.Right());
	}

	#endregion
}
