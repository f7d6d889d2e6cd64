/*
 * Writes a value-free alpha ceiling effect as markup, XML or a binary record. No field is stored,
 * so a binary read only passes over its record.
 */
using System.Xml;

/// <summary>
/// Alpha ceiling
/// </summary>
class AlphaCeiling : EffectBase
{
	/// <summary>
	/// Default construction method
	/// </summary>
	internal AlphaCeiling()
	{
	}

	/// <summary>
	/// Construction method
	/// </summary>
	internal AlphaCeiling(string name)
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
		writer.WriteStartElement("a", "alphaCeiling", UnitConverter.GetNamespaceUri("a"));
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		// The 11 passed to method_138 tags this record, and each effect here passes a different
		// number. No attribute block or markers are written.
		class121_0.method_138(11);
		class121_0.method_139();
		return class121_0.method_121();
	}
}
