/*
 * Subclasses write their fields in WriteContent. Serialize runs it into a new MemoryStream and
 * returns that stream.
 */
using System.IO;

internal abstract class Record
{
	internal abstract void WriteContent(RecordWriter7 writer);

	internal MemoryStream Serialize()
	{
		MemoryStream memoryStream = new MemoryStream();
		RecordWriter7 writer = new RecordWriter7(memoryStream);
		WriteContent(writer);
		return memoryStream;
	}
}
