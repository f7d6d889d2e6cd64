using System;
using System.Collections;
using System.IO;

/// <summary>
/// Writes a multi-valued binary property as a length stream and one stream per value.
/// </summary>
internal class BinaryPartWriter : PropertyWriter {
	public override void Write(StreamStorage storage, Stream stream, ContentLine2 property, TextEncodingSettings settings) {
		base.Write(storage, stream, property, settings);

		var lengths = new MemoryStream();
		// The length stream is registered before it is filled, so it grows as each value's length
		// is written.
		storage.AddStream(MapiStreamNames.FormatPropertyStreamName(property.Key), lengths);

		ICollection values = property.AsList();
		int index = 0;
		foreach (byte[] value in values) {
			// Each value adds an 8-byte length entry; value i is stored in its own stream under
			// the indexed name.
			lengths.Write(BitConverter.GetBytes(value.LongLength), 0, 8);
			var part = new MemoryStream();
			part.Write(value, 0, value.Length);
			storage.AddStream(MapiStreamNames.FormatPropertyStreamNameWithIndex(property.Key, index), part);
			index++;
		}
	}
}
