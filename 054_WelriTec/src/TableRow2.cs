/*
 * Represents a table row with an optional height and an ordered list of cells. ToXml writes the
 * height as the h attribute and then each cell. The binary form writes the height between begin
 * and end markers, followed by the cells as a list under tag 0.
 */
using System.Collections.Generic;
using System.Xml;

internal class TableRow2 : ElementBase
{
	internal int? Height;

	internal List<TableCell2> Cells;

	/// <summary>
	/// No element name is passed to the base here; the name comes from the argument given to ToXml.
	/// </summary>
	public TableRow2()
	{
		Cells = new List<TableCell2>();
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName);
		vmethod_23("h", Height);
		stringBuilder_0.Append(">");
		for (int i = 0; i < Cells.Count; i++)
		{
			stringBuilder_0.Append(Cells[i].vmethod_5());
		}
		stringBuilder_0.Append("</").Append(elementName).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override byte[] ToBinary()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		class121_0.method_50(0, Height);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		method_9(0, 1, Cells);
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
				Height = reader.method_99();
			}
		}
		// After the scalar fields, only tag 0 is acted on. For that tag, four bytes are passed
		// over, a count is read, and each cell then follows one byte later.
		while (reader.method_116() < end)
		{
			if (reader.method_93() == 0)
			{
				reader.method_91(4L);
				long cellCount = reader.method_99();
				for (long index = 0L; index < cellCount; index++)
				{
					reader.method_91(1L);
					TableCell2 cell = new TableCell2("a:tc");
					cell.FromBinary(reader);
					Cells.Add(cell);
				}
			}
		}
		reader.method_90(end);
	}

	internal override void FromXml(XmlNode node)
	{
		base.FromXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			if (attribute.LocalName == "h")
			{
				Height = int.Parse(attribute.Value);
			}
		}
		foreach (XmlNode childNode in node.ChildNodes)
		{
			if (childNode.LocalName == "tc")
			{
				// Cells are added in document order, so they keep the order in which they will be
				// written back.
				TableCell2 cell = new TableCell2("a:tc");
				cell.FromXml(childNode);
				Cells.Add(cell);
			}
		}
	}
}
