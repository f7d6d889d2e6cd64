/*
 * Holds a single dash style as a PenDashStyle. It is built from a code byte with FromCode in
 * binary and from the val attribute text in XML, and written back as one val attribute.
 */
using System.Xml;

internal class ValueElement : ElementBase
{
	internal PenDashStyle Value;

	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte tag;
		// Reading stops at the ElementEndMarker; tag 0 is followed by one code byte, and a
		// repeated tag replaces the earlier value.
		while ((tag = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			if (tag == 0)
			{
				Value = new PenDashStyle();
				Value.FromCode(stream.method_93());
			}
		}
		stream.method_90(end);
	}

	internal override string ToXml(string tagName)
	{
		stringBuilder_0.Append("<").Append(tagName);
		// An element read without "val" has a null Value here; the attribute is then left out.
		if (Value != null)
		{
			stringBuilder_0.Append(" val=\"").Append(Value.string_0).Append("\"");
		}
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.LocalName == "val")
			{
				Value = new PenDashStyle();
				Value.string_0 = attribute.Value;
			}
		}
	}

	internal override byte[] Serialize()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		vmethod_17(0, Value);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		return class121_0.method_121();
	}
}
