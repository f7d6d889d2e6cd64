/*
 * Reads and writes an 8-byte header in the same field order both ways: a kind byte, a byte packing
 * four flags, two 16-bit item kinds, and a 16-bit size.
 */
using System.IO;

internal class FileHeader
{
	internal FieldKind Kind;

	internal bool Flag1;

	internal bool Flag2;

	internal bool Flag3;

	internal bool Flag4;

	internal ItemKind2 Primary;

	internal ItemKind2 Secondary;

	internal int Size;

	internal FileHeader()
	{
	}

	internal FileHeader(BinaryReader reader)
	{
		this.Kind = (FieldKind)reader.ReadByte();
		// Only the low four bits are used; for example 0x05 sets Flag1 and Flag3, and higher bits
		// are dropped.
		int flags = (int)reader.ReadByte();
		this.Flag1 = ((flags & 1) != 0);
		this.Flag2 = ((flags & 2) != 0);
		this.Flag3 = ((flags & 4) != 0);
		this.Flag4 = ((flags & 8) != 0);
		this.Primary = (ItemKind2)reader.ReadInt16();
		this.Secondary = (ItemKind2)reader.ReadInt16();
		// Size is read as a signed 16-bit value, so it falls between -32768 and 32767.
		this.Size = (int)reader.ReadInt16();
	}

	internal void Write(BinaryWriter writer)
	{
		int flags;
		writer.Write((byte)this.Kind);
		flags = 0;
		flags |= (this.Flag1 ? 1 : 0);
		flags |= (this.Flag2 ? 2 : 0);
		flags |= (this.Flag3 ? 4 : 0);
		flags |= (this.Flag4 ? 8 : 0);
		writer.Write((byte)flags);
		writer.Write((short)this.Primary);
		writer.Write((short)this.Secondary);
		writer.Write((short)this.Size);
	}
}
