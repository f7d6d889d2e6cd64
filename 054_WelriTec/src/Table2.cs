/*
 * Represents a table as optional table properties, a list of grid columns and a list of rows, and
 * reads or writes them as XML or as tagged binary. In binary, properties use tag 0, the column
 * list tag 1 and the row list tag 2. Each list is stored as a count followed by its items, and
 * each item reads and writes its own fields.
 */
using System.Collections.Generic;
using System.Xml;

internal class Table2 : ElementBase
{
	internal List<GridColumn> GridColumns;

	internal List<TableRow2> Rows;

	internal TableProperties Properties;

	internal Table2()
		: base("a:tbl")
	{
		// Both lists start empty so the readers can append to them. Loading into the same object
		// again adds to what is already there.
		GridColumns = new List<GridColumn>();
		Rows = new List<TableRow2>();
	}

	internal Table2(string elementName)
		: base(elementName)
	{
		GridColumns = new List<GridColumn>();
		Rows = new List<TableRow2>();
	}

	internal override string ToXml(string elementName)
	{
		stringBuilder_0.Append("<").Append(elementName).Append(">");
		vmethod_39(Properties);
		// The tblGrid wrapper is written even when there are no columns. It comes after the
		// properties and before the rows.
		stringBuilder_0.Append("<a:tblGrid>");
		for (int i = 0; i < GridColumns.Count; i++)
		{
			stringBuilder_0.Append(GridColumns[i].vmethod_5());
		}
		stringBuilder_0.Append("</a:tblGrid>");
		for (int j = 0; j < Rows.Count; j++)
		{
			stringBuilder_0.Append(Rows[j].vmethod_5());
		}
		stringBuilder_0.Append("</").Append(elementName).Append(">");
		return stringBuilder_0.ToString();
	}

	internal override byte[] ToBinary()
	{
		method_10(0, Properties);
		method_9(1, 0, GridColumns);
		method_9(2, 0, Rows);
		return class121_0.method_121();
	}

	internal override void FromBinary(BinaryStream reader)
	{
		long end = reader.method_116() + reader.method_99() + 4;
		while (reader.method_116() < end)
		{
			switch (reader.method_93())
			{
			case 0:
				Properties = new TableProperties();
				Properties.vmethod_10(reader);
				break;
			case 1:
			{
				// Four bytes are passed over before the count, and one more byte before each
				// column. The row case below uses the same layout.
				reader.method_91(4L);
				long columnCount = reader.method_99();
				for (long index = 0L; index < columnCount; index++)
				{
					reader.method_91(1L);
					GridColumn column = new GridColumn();
					column.FromBinary(reader);
					GridColumns.Add(column);
				}
				break;
			}
			case 2:
			{
				reader.method_91(4L);
				long rowCount = reader.method_99();
				for (long index = 0L; index < rowCount; index++)
				{
					reader.method_91(1L);
					TableRow2 row = new TableRow2();
					row.FromBinary(reader);
					Rows.Add(row);
				}
				break;
			}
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
			case "tblGrid":
				{
					// Only gridCol children of tblGrid become columns. Rows come from tr elements
					// directly under the table, in document order.
					foreach (XmlNode gridNode in childNode.ChildNodes)
					{
						if (gridNode.LocalName == "gridCol")
						{
							GridColumn column = new GridColumn();
							column.FromXml(gridNode);
							GridColumns.Add(column);
						}
					}
					break;
				}
			case "tblPr":
				Properties = new TableProperties();
				Properties.vmethod_7(childNode);
				break;
			case "tr":
			{
				TableRow2 row = new TableRow2();
				row.FromXml(childNode);
				Rows.Add(row);
				break;
			}
			}
		}
	}
}
