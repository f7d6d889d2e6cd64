/*
 * Wraps one colour choice for a text highlight, stored as a child after an empty attribute block
 * in binary and read from the node itself in XML.
 */
using System.Xml;

internal class HighlightElement : ElementBase
{
	internal ColorChoice Color;

	internal HighlightElement()
	{
		string_1 = "a";
		string_0 = "highlight";
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		// Serialize writes no attributes, so bytes are skipped up to the ElementEndMarker before
		// the child record with tag 0 is looked for.
		do
		{
		}
		while (stream.method_93() != UnitConverter.ElementEndMarker);
		while (stream.method_116() < end)
		{
			if (stream.method_93() == 0)
			{
				Color = ColorChoice.smethod_0(stream);
			}
		}
		stream.method_90(end);
	}

	internal override string ToXml(string tagName)
	{
		stringBuilder_0.Append("<").Append(tagName).Append(">");
		vmethod_39(Color, null);
		stringBuilder_0.Append("</").Append(tagName).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		Color = ColorChoice.smethod_2(node);
	}

	internal override byte[] Serialize()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		method_8(0, Color);
		return class121_0.method_121();
	}
}
