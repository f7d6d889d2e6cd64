/*
 * Reads table, row and table-property elements from a WordprocessingML stream with an XmlReader
 * and applies them to Table, TableRow and RowFormat objects. ReadTableElement walks the children
 * of one property element, looks each child name up in a shared name-to-number map, and sends it
 * to a helper, recursing for nested property blocks while the isInHeader field chooses where
 * unrecognised nodes are kept. Helpers that only read attributes leave the reader on the element,
 * so ReadChildElements moves it forward afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class ShapeXmlReader : IDisposable
{
	/// <summary>
	/// With no attributes the method returns null without a lookup; a null namespaceUri selects the
	/// overload that matches on local name only.
	/// </summary>
	private string ReadAttributeValue(XmlReader reader, string localName, string namespaceUri)
	{
		if (reader.AttributeCount == 0)
		{
			return null;
		}
		if (namespaceUri == null)
		{
			return reader.GetAttribute(localName);
		}
		return reader.GetAttribute(localName, namespaceUri);
	}

	private void ReadRowHeight(XmlReader reader, TableRow row)
	{
		// ReadTwentiethAttribute returns float.MaxValue for a missing value, so the existing row
		// height is then kept.
		float height = ReadTwentiethAttribute(reader, "Height", "w");
		if (height != float.MaxValue)
		{
			row.Height = height;
		}
		string rule = reader.GetAttribute("Height", "hRule");
		// Only the exact string "exact" changes the height type; any other rule value or no
		// attribute leaves HeightType as it was.
		if (rule != null && rule == "exact")
		{
			row.HeightType = TableRowHeightType.Exactly;
		}
	}

	private void ApplyRowFormat(TableRow row, Table table)
	{
		if (!table.DocxTableFormat.HasFormat)
		{
			return;
		}
		// Nothing is copied when the table carries no format of its own. Scaling and LayoutType
		// are set after the container import, so those two values always match the table format.
		row.RowFormat.ImportContainer(table.DocxTableFormat.Format);
		row.RowFormat.Scaling = table.DocxTableFormat.Format.Scaling;
		row.RowFormat.LayoutType = table.DocxTableFormat.Format.LayoutType;
		if (string.IsNullOrEmpty(table.DocxTableFormat.StyleName))
		{
			return;
		}
		Borders tableBorders = table.DocxTableFormat.Format.Borders;
		Borders borders = row.RowFormat.Borders;
		// Only for styled tables: each table border whose type is None gets HasNoneStyle set on
		// the same row border, so the row keeps a record of the none border.
		if (tableBorders.Left.BorderType == BorderStyle.None)
		{
			borders.Left.HasNoneStyle = true;
		}
		if (tableBorders.Top.BorderType == BorderStyle.None)
		{
			borders.Top.HasNoneStyle = true;
		}
		if (tableBorders.Right.BorderType == BorderStyle.None)
		{
			borders.Right.HasNoneStyle = true;
		}
		if (tableBorders.Bottom.BorderType == BorderStyle.None)
		{
			borders.Bottom.HasNoneStyle = true;
		}
		if (tableBorders.Horizontal.BorderType == BorderStyle.None)
		{
			borders.Horizontal.HasNoneStyle = true;
		}
		if (tableBorders.Vertical.BorderType == BorderStyle.None)
		{
			borders.Vertical.HasNoneStyle = true;
		}
	}

	private void ClearTableBorders(XmlTableFormat format)
	{
		// Only a table with no style name and default borders gets all its borders set to None.
		if (string.IsNullOrEmpty(format.StyleName) && format.Format.Borders.IsDefault)
		{
			format.Format.Borders.BorderType = BorderStyle.None;
		}
	}

	private void ReadTableElement(XmlReader reader, IDocumentObject owner)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		string localName = reader.LocalName;
		RowFormat rowFormat = GetRowFormat(owner);
		bool flag = false;
		reader.Read();
		SkipWhitespace(reader);
		Table table = owner as Table;
		if (owner is TableRow)
		{
			table = (owner as TableRow).OwnerTable;
		}
		// The loop ends at the first end element or at any node whose local name equals the
		// starting element's name.
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != localName)
		{
			flag = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}
			string key = reader.LocalName;
			int value = 0;
			bool known = false;
			if (key != null)
			{
				// The map is built once, on first use, and stored on AlignmentLookup so later
				// calls share it. Unknown names leave known false.
				if (AlignmentLookup.TablePropertyMap == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
					dictionary.Add("firstRow", 0);
					dictionary.Add("firstColumn", 1);
					dictionary.Add("lastColumn", 2);
					dictionary.Add("lastRow", 3);
					dictionary.Add("noHBand", 4);
					dictionary.Add("noVBand", 5);
					dictionary.Add("jc", 6);
					dictionary.Add("tblInd", 7);
					dictionary.Add("trHeight", 8);
					dictionary.Add("tblStyle", 9);
					dictionary.Add("tblW", 10);
					dictionary.Add("hidden", 11);
					dictionary.Add("cellSpacing", 12);
					dictionary.Add("del", 13);
					dictionary.Add("tcW", 14);
					dictionary.Add("cantSplit", 15);
					dictionary.Add("ins", 16);
					dictionary.Add("tblPr", 17);
					AlignmentLookup.TablePropertyMap = dictionary;
				}
				known = AlignmentLookup.TablePropertyMap.TryGetValue(key, out value);
			}
			if (known)
			{
				string attribute;
				switch (value)
				{
				case 0:
					ReadTableStyle(reader, table);
					break;
				case 1:
					attribute = reader.GetAttribute("type", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
					if (!(attribute == "dxa"))
					{
						if (attribute == "pct")
						{
							// Percentage widths are stored in fiftieths of a percent, so w="5000"
							// becomes a Width of 100. int.Parse throws on a missing or non-integer
							// value.
							int num2 = int.Parse(reader.GetAttribute("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));
							table.PreferredTableWidth.WidthType = FtsWidth.Percentage;
							table.PreferredTableWidth.Width = (float)num2 / 50f;
						}
						else if (attribute == "auto")
						{
							table.PreferredTableWidth.WidthType = FtsWidth.Auto;
							table.PreferredTableWidth.Width = 0f;
						}
					}
					else
					{
						// The value goes through decimal so fractional text is accepted;
						// Convert.ToInt32 rounds to nearest with ties to even, so "2.5" gives 2.
						int num3 = Convert.ToInt32(Convert.ToDecimal(reader.GetAttribute("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main")));
						table.PreferredTableWidth.Width = num3;
						table.PreferredTableWidth.WidthType = FtsWidth.Point;
					}
					break;
				case 2:
					ReadObjectBorders(reader, owner);
					break;
				case 3:
				{
					float num = ReadTwentiethAttribute(reader, "w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
					if (num != float.MaxValue)
					{
						rowFormat.CellSpacing = num;
					}
					break;
				}
				case 4:
					rowFormat.HorizontalAlignment = ReadRowAlignment(reader);
					break;
				case 5:
					ReadTablePaddings(reader, owner);
					break;
				case 6:
				{
					string attribute2 = reader.GetAttribute("tblpXSpec", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
					// The attribute is parsed with the invariant culture and divided by 20, so
					// 1440 gives an indent of 72. A missing attribute makes float.Parse throw.
					rowFormat.RowIndent = float.Parse(attribute2, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
					break;
				}
				case 7:
					ReadLayoutType(reader, rowFormat);
					break;
				case 8:
				case 9:
					// The nested block is read by a recursive call with the table as owner;
					// isInHeader is true only during that call, so its unknown child elements go
					// to TrackTblFormat instead of DocxTableFormat.
					isInHeader = true;
					reader.Read();
					SkipWhitespace(reader);
					ReadTableElement(reader, table);
					isInHeader = false;
					break;
				case 10:
					table.SetDeleteRev(true);
					break;
				case 11:
					table.SetInsertRev(true);
					break;
				case 12:
					ReadTablePositioning(reader, table);
					break;
				case 13:
					ReadTableOverlap(reader, table);
					break;
				case 14:
					ReadRowShading(reader, rowFormat);
					break;
				case 15:
					ReadTableLook(reader, table);
					break;
				case 16:
					ReadTableTitle(reader, table);
					break;
				case 17:
					ReadTableDescription(reader, table);
					break;
				}
			}
			else if (reader.LocalName != string.Empty && !(owner is TableRow))
			{
				if (isInHeader)
				{
					// Unknown elements are copied whole, which moves the reader past them, so flag
					// skips the ReadChildElements step below. Unknown elements under a TableRow
					// owner are not copied.
					table.TrackTblFormat.NodeArray2010.Add(CopyNodeToStream(reader));
				}
				else
				{
					table.DocxTableFormat.NodeArray2010.Add(CopyNodeToStream(reader));
				}
				flag = true;
			}
			if (!flag)
			{
				ReadChildElements(reader);
			}
			SkipWhitespace(reader);
		}
	}

	private void ReadChildElements(XmlReader reader)
	{
		string localName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		string localName2 = reader.LocalName;
		// Consumes the matching end tag only when it comes right after the start tag; for an
		// element with children the reader stays on the first child.
		if (reader.NodeType == XmlNodeType.EndElement && localName == localName2)
		{
			reader.Read();
		}
	}

	private void ReadTableTitle(XmlReader reader, Table table)
	{
		string attribute = default(string);
		if ((attribute = reader.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main")) != null)
		{
			table.Title = attribute;
		}
	}

	private void ReadTableDescription(XmlReader reader, Table table)
	{
		string attribute = default(string);
		if ((attribute = reader.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main")) != null)
		{
			table.TableDescription = attribute;
		}
	}

	private void ReadTableLook(XmlReader reader, Table table)
	{
		string val = default(string);
		if ((val = ReadTableLook(reader, "val")) != null)
		{
			table.ApplyStyleForHeaderRow = ParseOnOffValue(val);
		}
		if ((val = ReadTableLook(reader, "firstColumn")) != null)
		{
			table.ApplyStyleForLastRow = ParseOnOffValue(val);
		}
		if ((val = ReadTableLook(reader, "lastRow")) != null)
		{
			table.ApplyStyleForFirstColumn = ParseOnOffValue(val);
		}
		if ((val = ReadTableLook(reader, "lastColumn")) != null)
		{
			table.ApplyStyleForLastColumn = ParseOnOffValue(val);
		}
		if ((val = ReadTableLook(reader, "noHBand")) != null)
		{
			// The no-band attributes are inverted: an on value turns banding off.
			table.ApplyStyleForBandedRows = !ParseOnOffValue(val);
		}
		if ((val = ReadTableLook(reader, "noVBand")) != null)
		{
			table.ApplyStyleForBandedColumns = !ParseOnOffValue(val);
		}
	}

	private bool ParseOnOffValue(string value)
	{
		// Matching is exact and case-sensitive; every other string, including "True" or "0",
		// counts as off.
		if (value == "1" || value == "true" || value == "on" || value == "t")
		{
			return true;
		}
		return false;
	}
}
