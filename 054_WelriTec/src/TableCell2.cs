/*
 * Represents one table cell: its span and merge attributes, an identifier, a text body and cell
 * properties. The binary form first writes the scalar values as tagged fields between begin and
 * end markers, then the two children as tagged sections. FromBinary reads them back in those same
 * two phases.
 */
using System.Xml;

internal class TableCell2 : ElementBase
{
	internal TextBody TextBody;

	internal TableCellProperties CellProperties;

	/// <summary>
	/// Span and merge values stay null unless they are set, and the writers receive them as they
	/// are.
	/// </summary>
	internal int? RowSpan;

	internal int? GridSpan;

	internal bool? HorizontalMerge;

	internal bool? VerticalMerge;

	internal string CellId;

	internal TableCell2()
		: base("a:tc")
	{
	}

	internal TableCell2(string elementName)
		: base(elementName)
	{
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		vmethod_23("rowSpan", RowSpan);
		vmethod_23("gridSpan", GridSpan);
		vmethod_13("hMerge", HorizontalMerge);
		vmethod_13("vMerge", VerticalMerge);
		vmethod_35("id", CellId);
		// In XML the text body comes before the cell properties. In binary the order is reversed:
		// the properties take tag 0 and the text body tag 1.
		stringBuilder_0.Append(">");
		vmethod_39(TextBody);
		vmethod_39(CellProperties);
		stringBuilder_0.Append("</").Append(elementName).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override byte[] ToBinary()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		// Tags 0 to 4 here must match the cases in the first loop of FromBinary.
		class121_0.method_79(0, CellId);
		class121_0.method_50(1, RowSpan);
		class121_0.method_50(2, GridSpan);
		class121_0.method_58(3, HorizontalMerge);
		class121_0.method_58(4, VerticalMerge);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		method_10(0, CellProperties);
		method_10(1, TextBody);
		return class121_0.method_121();
	}

	internal override void FromBinary(BinaryStream reader)
	{
		long end = reader.method_116() + reader.method_99() + 4;
		reader.method_91(1L);
		byte tag;
		// First phase: scalar fields are read until the end marker.
		while ((tag = reader.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				CellId = reader.method_108();
				break;
			case 1:
				RowSpan = reader.method_99();
				break;
			case 2:
				GridSpan = reader.method_99();
				break;
			case 3:
				HorizontalMerge = reader.method_95();
				break;
			case 4:
				VerticalMerge = reader.method_95();
				break;
			}
		}
		// Second phase: child sections are read until end, so every child must come after all the
		// scalar fields.
		while (reader.method_116() < end)
		{
			switch (reader.method_93())
			{
			case 1:
				TextBody = new TextBody("a:txBody");
				TextBody.ReadBinary(reader);
				break;
			case 0:
				CellProperties = new TableCellProperties();
				CellProperties.vmethod_10(reader);
				break;
			}
		}
		reader.method_90(end);
	}

	internal override void FromXml(XmlNode node)
	{
		base.FromXml(node);
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.LocalName)
			{
			case "txBody":
				TextBody = new TextBody("a:txBody");
				TextBody.ReadXml(childNode);
				break;
			case "tcPr":
				CellProperties = new TableCellProperties("a:tcPr");
				CellProperties.vmethod_7(childNode);
				break;
			}
		}
		// Attributes are read after the children, but no field is set by both loops, so this order
		// does not change the result.
		foreach (XmlAttribute attribute in node.Attributes)
		{
			switch (attribute.LocalName)
			{
			case "rowSpan":
				// rowSpan and gridSpan are read with int.Parse, which throws on a value that is
				// not an integer.
				RowSpan = int.Parse(attribute.Value);
				break;
			case "gridSpan":
				GridSpan = int.Parse(attribute.Value);
				break;
			case "hMerge":
				HorizontalMerge = vmethod_0(attribute.Value);
				break;
			case "vMerge":
				VerticalMerge = vmethod_0(attribute.Value);
				break;
			case "id":
				CellId = attribute.Value;
				break;
			}
		}
	}
}
