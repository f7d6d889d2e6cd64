/*
 * Decodes a multi-valued property by splitting its storage stream into fixed-size chunks and
 * reading each chunk as one element value.
 */
using System.Collections;
using System.IO;
internal class ChunkedRecordReader : NamedPropertyReader
{
	/* override */
	protected override ContentLine2 ParseNamedProperties(StreamStorage storage, TextEncodingSettings encoding, byte[] data)
	{
		base.ParseNamedProperties(storage, encoding, data);
		long flags = NamedPropertyReader.ReadFlags(data);
		// The low 16 bits of flags hold the type; the higher bits become the id.
		PropertyType propertyType = (PropertyType)(int)(flags & 0xFFFFL);
		string streamName = MapiStreamNames.FormatPropertyStreamName(flags);
		MemoryStream stream = storage.GetStream(streamName);
		ArrayList arrayList = new ArrayList();
		if (stream != null)
		{
			int chunkSize = ChunkSizes.GetSize(propertyType);
			byte[] chunk = new byte[chunkSize];
			// Integer division ignores leftover bytes: a 20-byte stream with 8-byte chunks yields
			// two values.
			for (int index = 0; index < stream.Length / chunkSize; index++)
			{
				stream.Read(chunk, 0, chunkSize);
				arrayList.Add(NamedPropertyReader.ReadValue(chunk, 0, ChunkSizes.GetElementType(propertyType), encoding));
			}
			// Rewinds the stream for any later reader.
			stream.Position = 0L;
		}
		return new ContentLine2((int)(flags >> 16), propertyType, NamedPropertyReader.ReadKind(data), arrayList);
	}

	/* constructor */
	public ChunkedRecordReader()
		: base()
	{
	}
}
