/*
 * Stores a multi-valued string property: after the base writer runs, one stream gets a 4-byte
 * length per element, and each element gets its own indexed stream holding its encoded,
 * null-terminated text.
 */
using System;
using System.IO;
using System.Text;

internal class CollectionSerializer : PropertyWriter
{
	public override void WriteProperty(StreamStorage storage, Stream stream, ContentLine2 line, TextEncodingSettings settings)
	{
		base.WriteProperty(storage, stream, line, settings);
		MemoryStream memoryStream = new MemoryStream();
		storage.AddStream(MapiStreamNames.FormatPropertyStreamName(line.Key()), memoryStream);
		System.Collections.ICollection collection = line.AsList();
		int index = 0;
		foreach (object current in collection)
		{
			// With a single-byte encoding "ab" becomes 3 bytes, so 3 is the length written.
			byte[] bytes = settings.Encoding().GetBytes((string)current + "\0");
			memoryStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
			MemoryStream memoryStream2 = new MemoryStream();
			memoryStream2.Write(bytes, 0, bytes.Length);
			storage.AddStream(MapiStreamNames.FormatPropertyStreamNameWithIndex(line.Key(), index), memoryStream2);
			index++;
		}
	}
}
