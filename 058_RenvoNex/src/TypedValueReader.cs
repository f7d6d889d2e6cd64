/// <summary>
/// Reads a named property whose low 16 flag bits give its type and higher bits its id, decoding the
/// value from byte 8 of the data.
/// </summary>
internal class TypedValueReader : NamedPropertyReader
{
	protected override ContentLine2 ParseNamedProperties(StreamStorage storage, TextEncodingSettings settings, byte[] data)
	{
		base.ParseNamedProperties(storage, settings, data);
		long num = NamedPropertyReader.ReadFlags(data);
		PropertyType type = (PropertyType)(int)(num & 65535);
		object value = NamedPropertyReader.ReadValue(data, 8, type, settings);
		return new ContentLine2((int)(num >> 16), type, NamedPropertyReader.ReadKind(data), value);
	}
}
