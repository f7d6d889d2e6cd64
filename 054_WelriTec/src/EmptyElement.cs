/// <summary>
/// Represents an element with no content: Serialize writes only the begin and end markers,
/// ReadBinary moves to its computed end, and ToXml emits a self-closing tag.
/// </summary>
internal class EmptyElement : ElementBase
{
	internal override byte[] Serialize()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		return class121_0.method_121();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		stream.method_90(end);
	}

	internal override string ToXml(string tagName)
	{
		stringBuilder_0.Append("<").Append(tagName).Append("/>");
		return stringBuilder_0.ToString();
	}
}
