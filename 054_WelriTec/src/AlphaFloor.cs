/*
 * Handles the alpha floor the same frame-only way as the alpha ceiling. Nothing is stored, so
 * reading a binary record just passes over it, and every writer emits an empty element.
 */
using System.Xml;

/// <summary>
/// Limit floor
/// </summary>
class AlphaFloor : EffectBase
{
	/// <summary>
	/// Default construction method
	/// </summary>
	internal AlphaFloor()
	{
	}

	/// <summary>
	/// Construction method
	/// </summary>
	internal AlphaFloor(string name)
		: base(name)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName).Append("/>");
		return stringBuilder_0.ToString();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		stream.method_92(4L);
		stream.method_93();
		long num = stream.method_116() + stream.method_99() + 4;
		stream.method_90(num);
	}

	internal override void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "alphaFloor", UnitConverter.GetNamespaceUri("a"));
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		// Code 12 tags this record. With no attributes, no begin or end marker is written.
		class121_0.method_138(12);
		class121_0.method_139();
		return class121_0.method_121();
	}
}
