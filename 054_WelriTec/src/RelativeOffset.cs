/*
 * Keeps an optional x and y offset for a relative offset effect and converts them between markup,
 * the XML attributes tx and ty, and a binary record where x has id 0 and y id 1. Unset offsets are
 * omitted everywhere.
 */
using System.Xml;

/// <summary>
/// Relative offset
/// </summary>
class RelativeOffset : EffectBase
{
	private int? offsetX;

	private int? offsetY;

	/// <summary>
	/// Default construction method
	/// </summary>
	internal RelativeOffset()
	{
	}

	/// <summary>
	/// Construction method
	/// </summary>
	internal RelativeOffset(string name)
		: base(name)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		if (offsetX.HasValue)
		{
			stringBuilder_0.Append(" tx=\"").Append(offsetX.Value).Append("\"");
		}
		if (offsetY.HasValue)
		{
			stringBuilder_0.Append(" ty=\"").Append(offsetY.Value).Append("\"");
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
			// Only tx and ty are read. int.Parse throws if either value is not an integer in the
			// int range.
			switch (localName = attribute.LocalName)
			{
			case "tx":
				offsetX = new int?(int.Parse(attribute.Value));
				break;
			case "ty":
				offsetY = new int?(int.Parse(attribute.Value));
				break;
			}
		}
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		stream.method_92(4L);
		stream.method_93();
		// The record end is method_116() plus the int from method_99() plus 4, evaluated left to
		// right. method_90 is called with it after the attributes.
		long num = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte attributeId;
		while ((attributeId = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (attributeId)
			{
			case 1:
				offsetY = new int?(stream.method_99());
				break;
			case 0:
				offsetX = new int?(stream.method_99());
				break;
			}
		}
		stream.method_90(num);
	}

	internal override void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "relOff", UnitConverter.GetNamespaceUri("a"));
		if (offsetX.HasValue)
		{
			writer.WriteAttributeString("tx", offsetX.Value.ToString());
		}
		if (offsetY.HasValue)
		{
			writer.WriteAttributeString("ty", offsetY.Value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		class121_0.method_138(14);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		// These ids must stay equal to the cases in ReadBinary, or x and y would swap on reading.
		vmethod_20(0, offsetX);
		vmethod_20(1, offsetY);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
		return class121_0.method_121();
	}
}
