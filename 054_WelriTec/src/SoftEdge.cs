/*
 * Stores an optional radius for a soft edge effect as a long and converts it between markup, the
 * XML attribute rad, and a binary record with the radius as attribute 0. XML keeps the full long
 * range, while the binary record holds an int.
 */
using System.Xml;

/// <summary>
/// Soft margin effect
/// </summary>
class SoftEdge : EffectBase
{
	internal long? Radius;

	/// <summary>
	/// Default constructor
	/// </summary>
	internal SoftEdge()
	{
	}

	/// <summary>
	/// Construction method
	/// </summary>
	internal SoftEdge(string name)
		: base(name)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		if (Radius.HasValue)
		{
			stringBuilder_0.Append(" rad=\"").Append(Radius.Value).Append("\"");
		}
		// The element closes with a space before the slash.
		stringBuilder_0.Append(" />");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.LocalName == "rad")
			{
				// long.Parse accepts values beyond the int range here, which ToBinary later
				// narrows.
				Radius = new long?(long.Parse(attribute.Value));
			}
		}
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		stream.method_92(4L);
		stream.method_93();
		long num = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte attributeId;
		while ((attributeId = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			// Any id other than 0 stops the attribute loop, and the int from method_99 widens to
			// long.
			if (attributeId != 0)
			{
				break;
			}
			Radius = new long?(stream.method_99());
		}
		stream.method_90(num);
	}

	internal override void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "softEdge", UnitConverter.GetNamespaceUri("a"));
		if (Radius.HasValue)
		{
			writer.WriteAttributeString("rad", Radius.Value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		class121_0.method_138(9);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		// Radius is written only when set. A value outside the int range is truncated by
		// the cast.
		if (Radius.HasValue)
		{
			vmethod_20(0, new int?((int)Radius.Value));
		}
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
		return class121_0.method_121();
	}
}
