/*
 * Packs an index and a kind into two UInt16 words, where bit 0x4000 of the second word means set.
 */
using System.IO;

internal class ShapeOption
{
	internal int Index;

	internal ParentReference Kind;

	internal bool IsSet;

	internal ShapeOption()
	{
	}

	internal ShapeOption(BinaryReader reader)
	{
		this.Index = (int)reader.ReadUInt16();
		int num = (int)reader.ReadUInt16();
		this.Kind = (ParentReference)(num & 8191);
		this.IsSet = ((num & 16384) != 0);
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write((ushort)this.Index);
		int num = 0;
		num |= (int)this.Kind;
		num |= 8192;
		num |= (this.IsSet ? 16384 : 0);
		// Reading keeps only the low 13 bits as Kind and bit 0x4000 as IsSet, so the bits 0x2000
		// and 0x8000 set here are ignored on read. For example, Kind 5 with IsSet true writes
		// 0x6005.
		num |= (this.IsSet ? 0 : 32768);
		writer.Write((ushort)num);
	}
}
