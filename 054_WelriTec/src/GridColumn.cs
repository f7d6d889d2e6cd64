/*
 * Stores the optional width of one table grid column. It is written as the w attribute in XML, and
 * as tag 0 between begin and end markers in binary.
 */
using System.Xml;

internal class GridColumn : ElementBase
{
	internal int? Width;

	internal GridColumn()
		: base("a:gridCol")
	{
	}

	internal GridColumn(string elementName)
		: base(elementName)
	{
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		// The width is written under the attribute name w, the same name FromXml looks for.
		vmethod_23("w", Width);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}

	internal override byte[] ToBinary()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		class121_0.method_50(0, Width);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		return class121_0.method_121();
	}

	internal override void FromBinary(BinaryStream reader)
	{
		long end = reader.method_116() + reader.method_99() + 4;
		reader.method_91(1L);
		byte tag;
		while ((tag = reader.method_93()) != UnitConverter.ElementEndMarker)
		{
			if (tag == 0)
			{
				Width = reader.method_99();
			}
		}
		reader.method_90(end);
	}

	internal override void FromXml(XmlNode node)
	{
		base.FromXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.LocalName == "w")
			{
				// int.Parse throws a FormatException for a value that is not an integer, such as
				// "12.5".
				Width = int.Parse(attribute.Value);
			}
		}
	}
}
