/*
 * Holds an optional amount and hue for a tint effect and converts them between markup and XML
 * attributes amt and hue, and a binary record where amount is id 0 and hue id 1. Missing values
 * are not written.
 */
using System.Xml;

/// <summary>
/// Hue effect
/// </summary>
class Tint : EffectBase
{
	private int? amount;

	private int? hue;

	/// <summary>
	/// Default construction method
	/// </summary>
	internal Tint()
	{
	}

	/// <summary>
	/// Construction method
	/// </summary>
	internal Tint(string name)
		: base(name)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		if (amount.HasValue)
		{
			stringBuilder_0.Append(" amt=\"").Append(amount.Value).Append("\"");
		}
		if (hue.HasValue)
		{
			stringBuilder_0.Append(" hue=\"").Append(hue.Value).Append("\"");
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
			// Unknown attributes are ignored. int.Parse throws for values that are not integers
			// within the int range.
			switch (localName = attribute.LocalName)
			{
			case "amt":
				amount = new int?(int.Parse(attribute.Value));
				break;
			case "hue":
				hue = new int?(int.Parse(attribute.Value));
				break;
			}
		}
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		stream.method_92(4L);
		stream.method_93();
		// num is the record's end: method_116(), evaluated before method_99(), plus that int plus
		// 4. For 50 and 8 it is 62.
		long num = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte attributeId;
		while ((attributeId = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (attributeId)
			{
			case 1:
				hue = new int?(stream.method_99());
				break;
			case 0:
				amount = new int?(stream.method_99());
				break;
			}
		}
		stream.method_90(num);
	}

	internal override void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "tint", UnitConverter.GetNamespaceUri("a"));
		// XML writes hue before amt, the reverse of ToMarkup. Readers match by name, so the order
		// has no effect.
		if (hue.HasValue)
		{
			writer.WriteAttributeString("hue", hue.Value.ToString());
		}
		if (amount.HasValue)
		{
			writer.WriteAttributeString("amt", amount.Value.ToString());
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		class121_0.method_138(13);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		// Ids 0 and 1 must match the cases in ReadBinary.
		vmethod_20(0, amount);
		vmethod_20(1, hue);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		class121_0.method_139();
		return class121_0.method_121();
	}
}
