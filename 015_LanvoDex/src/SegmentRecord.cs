/*
 * Holds a fixed-layout record: a DrawingRecordHeader followed by six 32-bit fields for offsets,
 * byte, row and column counts, and a page index. The reader and the writer handle the fields in
 * the same order, which the binary layout depends on.
 */
using System.IO;

internal class SegmentRecord : SerializableBase
{
	internal DrawingRecordHeader Header { get; private set; }

	public long StartOffset { get; set; }

	public long EndOffset { get; set; }

	public long ByteCount { get; set; }

	public long RowCount { get; set; }

	public long ColumnCount { get; set; }

	public long PageIndex { get; set; }

	public SegmentRecord()
	{
		// The header is created up front, so reading can fill it in place and writing never meets
		// a null header.
		Header = new DrawingRecordHeader();
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		Header.Read(reader);
		// Each field is read as an unsigned 32-bit value widened to long, giving 0 to 4294967295.
		StartOffset = BinaryHelper.ReadUInt32AsLong(reader);
		EndOffset = BinaryHelper.ReadUInt32AsLong(reader);
		ByteCount = BinaryHelper.ReadUInt32AsLong(reader);
		RowCount = BinaryHelper.ReadUInt32AsLong(reader);
		ColumnCount = BinaryHelper.ReadUInt32AsLong(reader);
		PageIndex = BinaryHelper.ReadUInt32AsLong(reader);
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		Header.Write(writer);
		// Each long is written back as 32 bits in the same order the reader uses.
		BinaryHelper.WriteInt32FromLong(writer, StartOffset);
		BinaryHelper.WriteInt32FromLong(writer, EndOffset);
		BinaryHelper.WriteInt32FromLong(writer, ByteCount);
		BinaryHelper.WriteInt32FromLong(writer, RowCount);
		BinaryHelper.WriteInt32FromLong(writer, ColumnCount);
		BinaryHelper.WriteInt32FromLong(writer, PageIndex);
	}
}
