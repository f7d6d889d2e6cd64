/*
 * Stores a shadow effect's color plus optional blur radius, direction and distance, and converts
 * them between markup, XML and a binary record. In binary the three integers are attributes 0, 1
 * and 2, and the color follows the end marker under tag 0; ToBinary and ReadBinary share this
 * layout. Reading XML or binary with several color children keeps only the last.
 */
using System.Xml;

/// <summary>
/// Inner shadow effect class
/// </summary>
class OuterShadow : EffectBase
{
	internal ColorChoice Color;

	internal int? BlurRadius;

	internal int? Direction;

	internal int? Distance;

	/// <summary>
	/// Default construction method
	/// </summary>
	internal OuterShadow()
	{
	}

	/// <summary>
	/// Construction method
	/// </summary>
	internal OuterShadow(string name)
		: base(name)
	{
	}

	internal override string ToMarkup(string elementName)
	{
		// With no color nothing is appended, so the result is whatever the inherited builder
		// already holds.
		if (Color != null)
		{
			stringBuilder_0.Append("<").Append(elementName);
			if (BlurRadius.HasValue)
			{
				stringBuilder_0.Append(" blurRad=\"").Append(BlurRadius.Value).Append("\"");
			}
			if (Direction.HasValue)
			{
				stringBuilder_0.Append(" dir=\"").Append(Direction.Value).Append("\"");
			}
			if (Distance.HasValue)
			{
				stringBuilder_0.Append(" dist=\"").Append(Distance.Value).Append("\"");
			}
			stringBuilder_0.Append(">");
			if (Color != null)
			{
				stringBuilder_0.Append(Color.vmethod_5());
			}
			stringBuilder_0.Append("</").Append(elementName).Append(">");
		}
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string localName;
			switch (localName = attribute.LocalName)
			{
			case "blurRad":
				BlurRadius = new int?(int.Parse(attribute.Value));
				break;
			case "dir":
				Direction = new int?(int.Parse(attribute.Value));
				break;
			case "dist":
				Distance = new int?(int.Parse(attribute.Value));
				break;
			}
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			Color = ColorChoice.smethod_2(childNode);
		}
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		stream.method_92(4L);
		stream.method_93();
		// num is the record's end, computed from method_116() before method_99() is called, plus
		// 4. method_90(num) is called with it after both loops.
		long num = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte attributeId;
		while ((attributeId = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (attributeId)
			{
			case 0:
				Direction = new int?(stream.method_99());
				break;
			case 1:
				Distance = new int?(stream.method_99());
				break;
			case 2:
				BlurRadius = new int?(stream.method_99());
				break;
			}
		}
		// Color children are read while method_116() is below num, and the first tag other than 0
		// ends the loop.
		while (stream.method_116() < num)
		{
			if (stream.method_93() != 0)
			{
				break;
			}
			Color = ColorChoice.smethod_0(stream);
		}
		stream.method_90(num);
	}

	internal override void WriteXml(ref XmlWriter writer)
	{
		writer.WriteStartElement("a", "innerShdw", UnitConverter.GetNamespaceUri("a"));
		if (BlurRadius.HasValue)
		{
			writer.WriteAttributeString("blurRad", BlurRadius.Value.ToString());
		}
		if (Distance.HasValue)
		{
			writer.WriteAttributeString("dist", Distance.Value.ToString());
		}
		if (Direction.HasValue)
		{
			writer.WriteAttributeString("dir", Direction.Value.ToString());
		}
		// The color is written only when it exists and its bool_1 flag is set; otherwise the
		// element has no child.
		if (Color != null && Color.bool_1)
		{
			Color.method_24(ref writer);
		}
		writer.WriteEndElement();
	}

	internal override byte[] ToBinary()
	{
		class121_0.method_138(7);
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		vmethod_20(0, Direction);
		vmethod_20(1, Distance);
		vmethod_20(2, BlurRadius);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		// method_8 receives the color after the end marker, matching the child loop in ReadBinary.
		method_8(0, Color);
		class121_0.method_139();
		return class121_0.method_121();
	}
}
