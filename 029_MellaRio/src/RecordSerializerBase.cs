/*
 * Lets any record serialize itself into a new in-memory stream through its own Serialize.
 */
using System.IO;

internal abstract class RecordSerializerBase
{
	internal abstract void Serialize(EndianWriter writer);

	internal MemoryStream SerializeToStream()
	{
		MemoryStream memoryStream = new MemoryStream();
		Serialize(new EndianWriter(memoryStream));
		return memoryStream;
	}
}
