/*
 * Writes a binary property by letting the base writer handle its property-stream entry, then
 * storing its bytes as a separate stream named from its key.
 */
using System.IO;

internal class ObjectSerializer : PropertyWriter
{
	public override void Write(StreamStorage storage, Stream stream, ContentLine2 property, TextEncodingSettings settings)
	{
		base.Write(storage, stream, property, settings);
		MemoryStream memoryStream = new MemoryStream(property.AsBytes());
		storage.AddStream(MapiStreamNames.FormatPropertyStreamName(property.Key()), memoryStream);
	}
}
