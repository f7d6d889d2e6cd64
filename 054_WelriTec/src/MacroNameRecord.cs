#if !NETCOREAPP3_1_OR_GREATER

#endif
using System.IO;

internal class MacroNameRecord
{

	internal int entriesOnDisk;
	internal int totalEntries;

	internal MacroNameRecord()
	{}

	internal MacroNameRecord( BinaryReader reader)
	{
		reader.ReadByte();
		reader.ReadByte();
		this.entriesOnDisk = reader.ReadUInt16();
		this.totalEntries = reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
	}

	internal void Write( BinaryWriter writer)
	{
		writer.Write((byte)0x56);
		writer.Write((byte)0);
		writer.Write((ushort)this.entriesOnDisk);
		writer.Write((ushort)this.totalEntries);
		writer.Write((ushort)0xFFFF);
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
	}
}
