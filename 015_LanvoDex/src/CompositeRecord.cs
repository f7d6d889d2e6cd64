/*
 * Reads and writes a record made of a fixed tag, a header and a RecordCollection. Reading throws
 * unless the stream starts with the tag built by CreateTag, then sizes the collection from the
 * header's Offset and Category before the collection reads. Writing sets Category to the record
 * count and patches Offset once the body is written, so the stream must be seekable.
 */
using System;
using System.IO;

internal partial class CompositeRecord : SerializableBase
{
	internal RecordCollection GetOffsets()
	{
		return hlb;
	}

	internal void SetOffsets(RecordCollection value)
	{
		hlb = value;
	}

	internal DrawingRecordHeader GetHeader()
	{
		return hlc;
	}

	internal void SetHeader(DrawingRecordHeader value)
	{
		hlc = value;
	}

	public CompositeRecord()
	{
		hlc = new DrawingRecordHeader();
	}

	public static ValueStore CreateTag()
	{
		ValueStore obj = new ValueStore();
		obj.ReplaceExtraShort(3);
		obj.ReplaceInt(61730);
		return obj;
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		if (!ValueStore.ReadAndMatch(CreateTag(), reader))
		{
			throw new Exception("");
		}
		GetHeader().Read(reader);
		// The collection is built from header fields, so the header must be read before the
		// collection is created.
		SetOffsets(new RecordCollection((int)GetHeader().Offset, (int)GetHeader().Category));
		GetOffsets().__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		SetHeader(CreateTag().BuildValueRecord());
		GetHeader().Category = (short)GetOffsets().Records().Count;
		long position = writer.BaseStream.Position;
		GetHeader().Write(writer);
		GetOffsets().Write(writer);
		long position2 = writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		// Offset counts the bytes written after the first eight; for example, a header plus
		// records spanning 120 bytes gives an Offset of 112.
		GetHeader().Offset = position2 - position - 8;
		GetHeader().Write(writer);
		writer.BaseStream.Position = position2;
	}
}
