/*
 * Decodes a named-property entry whose values sit in a separate stream of fixed-size items, and
 * returns them as a list along with the property's type and kind.
 */
using System.Collections;
using System.IO;

internal class RecordDecoder : NamedPropertyReader
{
	protected override PropertyItem2 ReadNamedPropertyEntry(CompoundStorage storage, EncodingOptions options, byte[] data)
	{
		base.ReadNamedPropertyEntry(storage, options, data);
		long offset = NamedPropertyReader.ReadOffsetField(data);
		// The low 16 bits of the offset field give the type; the bits above become the identifier
		// at the end.
		StatusCode2 propertyType = (StatusCode2)(int)(offset & 0xFFFFL);
		string streamName = SubstorageNames.BuildSubstgName(offset);
		MemoryStream stream = storage.GetStream(streamName);
		ArrayList values = new ArrayList();
		if (stream != null)
		{
			int entrySize = PropertyTypeHelper.GetPropertySize(propertyType);
			byte[] buffer = new byte[entrySize];
			// Integer division drops trailing bytes, so 10 bytes of 4-byte entries gives 2 values.
			for (int index = 0; index < stream.Length / entrySize; index++)
			{
				stream.Read(buffer, 0, entrySize);
				values.Add(NamedPropertyReader.ReadTypedValue(buffer, 0, PropertyTypeHelper.MaskPropertyType(propertyType), options));
			}
			// Rewinds so later readers of the stream start at its beginning.
			stream.Position = 0L;
		}
		return new PropertyItem2((int)(offset >> 16), propertyType, NamedPropertyReader.ReadKindField(data), values);
	}

	public RecordDecoder()
	{
	}
}
