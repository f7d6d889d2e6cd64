/*
 * Holds optional brightness and contrast integers for a luminance effect and converts them between
 * markup, XML attributes and a binary record. Unset values are left out of every output, so a
 * round trip keeps null as null.
 */
using System.Xml;

/// <summary>
/// Brightness and contrast effects
/// </summary>
class Luminance : EffectBase
{
	private int? brightness;

	private int? contrast;

	/// <summary>
	/// Default construction method
	/// </summary>
	internal Luminance()
	{
	}

	/// <summary>
	/// Construction method
	/// </summary>
	internal Luminance(string name)
		: base(name)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		if (brightness.HasValue)
		{
			stringBuilder_0.Append(" bright=\"").Append(brightness.Value).Append("\"");
		}
		if (contrast.HasValue)
		{
			stringBuilder_0.Append(" contrast=\"").Append(contrast.Value).Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string localName;
			// Only bright and contrast are read, and other attributes are ignored. int.Parse
			// throws on text that is not an integer or lies outside the int range.
			switch (localName = attribute.LocalName)
			{
			case "bright":
				brightness = new int?(int.Parse(attribute.Value));
				break;
			case "contrast":
				contrast = new int?(int.Parse(attribute.Value));
				break;
			}
		}
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		stream.method_92(4L);
		stream.method_93();
		// num marks the end of this record: method_116() plus the int from method_99() plus 4.
		// C#'s left-to-right order evaluates method_116() first, so for 100 and 20 the end is 124.
		long num = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte attributeId;
		while ((attributeId = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (attributeId)
			{
			case 1:
				contrast = new int?(stream.method_99());
				break;
			case 0:
				brightness = new int?(stream.method_99());
				break;
			}
		}
		stream.method_90(num);
	}

	internal override void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "lum", UnitConverter.GetNamespaceUri("a"));
		if (brightness.HasValue)
		{
			writer.WriteAttributeString("bright", brightness.Value.ToString());
		}
		if (contrast.HasValue)
		{
			writer.WriteAttributeString("contrast", contrast.Value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		class121_0.method_138(15);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		// Ids 0 for brightness and 1 for contrast must match the cases in ReadBinary.
		vmethod_20(0, brightness);
		vmethod_20(1, contrast);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
		return class121_0.method_121();
	}
}
