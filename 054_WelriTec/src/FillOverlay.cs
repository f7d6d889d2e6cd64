/*
 * Carries a fill overlay effect made of an optional blend mode and one ColorElementWriter child,
 * and moves it between markup, XML nodes and a binary record. ToBinary writes the blend as
 * attribute 0 between the begin and end markers, then the child under tag 0. ReadBinary expects
 * the same layout, so the two must change together.
 */
using System.Xml;

class FillOverlay : EffectBase
{
	internal ColorElementWriter Child;

	internal BlendMode Blend;

	/// <summary>
	/// Default construction method
	/// </summary>
	internal FillOverlay()
	{
	}

	/// <summary>
	/// Construction method
	/// </summary>
	internal FillOverlay(string name)
		: base(name)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		if (Blend != null)
		{
			stringBuilder_0.Append(" blend=\"").Append(Blend.string_0).Append("\"");
		}
		stringBuilder_0.Append(">");
		if (Child != null)
		{
			stringBuilder_0.Append(Child.vmethod_5());
		}
		stringBuilder_0.Append("</").Append(elementName).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		stream.method_92(4L);
		stream.method_93();
		long num = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte attributeId;
		// Attribute id 0 is the only one read as a blend code, and any other id ends this loop.
		while ((attributeId = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			if (attributeId != 0)
			{
				break;
			}
			Blend = new BlendMode();
			Blend.FromCode(stream.method_94());
		}
		// Children are read while method_116() stays below num. A tag other than 0 stops the loop,
		// and a repeated tag 0 replaces Child, so the last one wins.
		while (stream.method_116() < num)
		{
			if (stream.method_93() != 0)
			{
				break;
			}
			Child = new ColorElementWriter();
			Child.vmethod_10(stream);
		}
		stream.method_90(num);
	}

	internal override void WriteXml(ref XmlWriter writer)
	{
		// The element name written here is fillOverlay.
		writer.WriteStartElement("a", "fillOverlay", UnitConverter.GetNamespaceUri("a"));
		if (Blend != null)
		{
			writer.WriteAttributeString("blend", Blend.string_0);
		}
		if (Child != null)
		{
			Child.method_14(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if ("blend" == attribute.LocalName)
			{
				Blend = new BlendMode().SetMode(attribute.Value);
			}
		}
		// Every child node builds a new Child, so with several children only the last one is kept.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			Child = new ColorElementWriter();
			Child.vmethod_7(childNode);
		}
	}

	internal override byte[] ToBinary()
	{
		class121_0.method_138(10);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		vmethod_18(0, Blend);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		method_10(0, Child);
		class121_0.method_139();
		return class121_0.method_121();
	}
}
