using System.IO;

/// <summary>
/// Fixed 12-byte binary record made of an Int16 code, UInt32 position, Int16 count and UInt32 size,
/// read and written in that same order.
/// </summary>
internal class DataRecord : IBinaryRecord
{
	internal const int RecordSize = 12;

	internal short Code;

	internal uint Position;

	internal short Count;

	internal uint Size;

	/// <summary>
	/// Not part of the serialized bytes.
	/// </summary>
	internal AttributeWrapper Link;

	internal DataRecord()
	{
	}

	internal DataRecord(BinaryReader reader)
	{
		Code = reader.ReadInt16();
		Position = reader.ReadUInt32();
		Count = reader.ReadInt16();
		Size = reader.ReadUInt32();
	}

	void IBinaryRecord.__n5feceb66ffc86f38d952786c(BinaryWriter writer)
	{
		writer.Write(Code);
		writer.Write(Position);
		writer.Write(Count);
		writer.Write(Size);
	}
}
