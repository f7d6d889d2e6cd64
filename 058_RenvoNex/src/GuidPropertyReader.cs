/*
 * Reads a named property whose GUID value sits in its own storage stream, which is found by
 * formatting the flags read from data into a stream name.
 */
using System;
using System.IO;

internal class GuidPropertyReader : NamedPropertyReader
{
	protected override ContentLine2 ParseProperty(
		StreamStorage storage,
		TextEncodingSettings encoding,
		byte[] data)
	{
		base.ParseNamedProperties(storage, encoding, data);
		Guid value = Guid.Empty;
		long flags = NamedPropertyReader.ReadFlags(data);
		string streamName = MapiStreamNames.FormatPropertyStreamName(flags);
		MemoryStream stream = storage.GetStream(streamName);
		if (stream != null)
		{
			byte[] buffer = new byte[stream.Length];
			stream.Read(buffer, 0x00, (int) stream.Length);
			value = new Guid(buffer);
			// Rewound so the stream can be read again; when the stream is missing, the value stays
			// Guid.Empty.
			stream.Position = 0x0000000000000000;
		}
		// The property id comes from the flags shifted right by 16 bits.
		return new ContentLine2((int) (flags >> 0x10), PropertyType.Clsid, NamedPropertyReader.ReadKind(data), value);
	}
}
