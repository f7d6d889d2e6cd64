/*
 * Reads and writes the fields in one fixed order: UInt16 version, Int32 size, UInt16 flags, 16-bit
 * reserved. Both methods must keep this order for a written record to read back.
 */
using System.IO;

internal partial class VersionRecord : RecordBase
{
	internal int Size()
	{
		return size;
	}

	internal void Size(int value)
	{
		size = value;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		version = BinaryHelper.ReadUInt16(reader);
		Size(reader.ReadInt32());
		flags = BinaryHelper.ReadUInt16(reader);
		reserved = BinaryHelper.ReadInt16(reader);
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		BinaryHelper.WriteUInt16(writer, version);
		writer.Write(Size());
		BinaryHelper.WriteUInt16(writer, flags);
		BinaryHelper.WriteUInt16(writer, reserved);
	}
}
