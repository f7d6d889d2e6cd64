/// <summary>
/// Decodes an inline named-property entry, reading the value at byte 8 with the type taken from the
/// offset field's low 16 bits.
/// </summary>
internal class DefaultRecordReader : NamedPropertyReader
{
	protected override PropertyItem2 ReadNamedPropertyEntry(CompoundStorage storage, EncodingOptions options, byte[] data)
	{
		base.ReadNamedPropertyEntry(storage, options, data);
		long num = NamedPropertyReader.ReadOffsetField(data);
		// For an offset field of 0x00120003 the type is 3 and the id below is 0x12.
		StatusCode2 type = (StatusCode2)(num & 65535L);
		object obj = NamedPropertyReader.ReadTypedValue(data, 8, type, options);
		return new PropertyItem2((int)(num >> 16), type, NamedPropertyReader.ReadKindField(data), obj);
	}
}
