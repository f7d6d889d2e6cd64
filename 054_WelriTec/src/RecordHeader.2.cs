/*
 * Parses a record header from a binary stream: a leading header size, six typed Int32 fields, two
 * skipped Int32 values, then a name sized from what the header size leaves.
 */
using System.IO;

internal class RecordHeader
{
	internal RecordKind kind;

	internal int size;

	internal RecordFlags flags;

	internal RecordCategory category;

	internal int offset;

	internal int extent;

	internal string name;

	internal RecordHeader(BinaryReader reader)
	{
		int headerSize = reader.ReadInt32();
		kind = (RecordKind)reader.ReadInt32();
		size = reader.ReadInt32();
		flags = (RecordFlags)reader.ReadInt32();
		category = (RecordCategory)reader.ReadInt32();
		offset = reader.ReadInt32();
		extent = reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		// The eight Int32 values after the size field take 32 bytes, and headerSize minus 32 is
		// passed as the name's length; e.g. 48 gives 16.
		name = StringReader.acvb(reader, headerSize - 32);
	}
}
