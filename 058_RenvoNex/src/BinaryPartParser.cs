/*
 * Rebuilds a multi-valued property from storage. The tag selects a length stream, and its byte
 * size divided by the per-entry size gives the value count. Each indexed value stream is then read
 * whole and decoded by the element type.
 */
using System.Collections;
using System.IO;

/// <summary>
/// Reads a multi-valued binary property from its length stream and value streams.
/// </summary>
internal class BinaryPartParser : NamedPropertyReader {
	protected override ContentLine2 ParseEntry(StreamStorage storage, TextEncodingSettings settings, byte[] data) {
		base.ParseNamedProperties(storage, settings, data);

		long tag = ReadFlags(data);
		PropertyType type = ChunkSizes.GetPropertyType(tag);
		string streamName = MapiStreamNames.FormatPropertyStreamName(tag);
		MemoryStream lengths = storage.GetStream(streamName);

		long count = 0L;
		if (lengths != null) {
			// A missing length stream leaves the count at 0, so the result holds no values.
			count = lengths.Length / ChunkSizes.GetEntrySize(type);
		}

		var values = new ArrayList();
		for (int index = 0; index < count; index++) {
			string partName = MapiStreamNames.FormatPropertyStreamNameWithIndex(tag, index);
			MemoryStream part = storage.GetStream(partName);
			if (part != null) {
				var bytes = new byte[part.Length];
				part.Read(bytes, 0, (int)part.Length);
				values.Add(ReadValue(bytes, 0, ChunkSizes.GetElementType(type), settings));
				// Rewinding leaves the stream at its start for later readers.
				part.Position = 0L;
			}
		}

		// The upper 16 bits of the tag become the property id.
		return new ContentLine2((int)(tag >> 16), type, ReadKind(data), values);
	}
}
