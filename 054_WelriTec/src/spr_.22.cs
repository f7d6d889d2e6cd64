/*
 * Reads table and row properties from an XML reader into the Table, TableRow and RowFormat objects
 * of the document model. ReadTableElement is the central loop: it walks the children of a
 * properties element, maps each local name to an index through a lazily built dictionary, and
 * hands the element to a setter or a helper. A tracked format change goes through
 * ReadRowFormatRevision, which sets formatRevisionEnabled, calls ReadTableElement again on the
 * nested element and then clears the flag. While the flag is set, table style options and captured
 * unknown nodes go to the revision's targets instead of the live table format.
 * CopyTableFormatToRow separately pushes a table's format down into one of its rows.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Collections;

internal partial class sprἭ : System.IDisposable
{
	#region LoadTable
	/// <summary>
	/// Copies the table format into the row and marks the row borders that the table style leaves without a line.
	/// </summary>
	/// <param name="rowOwner">The row owner.</param>
	/// <param name="xmlTable">The owning table.</param>
	void CopyTableFormatToRow(TableRow rowOwner, Table xmlTable)
	{
		// A default table format leaves the row untouched: nothing is copied and no border is
		// marked.
		if (xmlTable.TableFormat.IsDefault)
			return;

		xmlTable.TableFormat.CopyPropertiesTo(rowOwner.RowFormat);
		rowOwner.RowFormat.Scaling = xmlTable.TableFormat.Scaling;
		rowOwner.RowFormat.LayoutType = xmlTable.TableFormat.LayoutType;

		// If the table format's string property under this key is null or empty, the row keeps the
		// copied borders and gets no none-style marks.
		if (string.IsNullOrEmpty((string)xmlTable.TableFormat.ᜀ(0x0FA6)))
			return;

		WelriTec.Documents.Borders Borders = xmlTable.TableFormat.Borders;
		WelriTec.Documents.Borders rowOwnerBorders = rowOwner.RowFormat.Borders;

		// Each of the six borders is checked on its own. The row's matching border gets
		// HasNoneStyle only when HasValue(2) is true and the type is None. A flag that is already
		// true is never cleared here.
		if (Borders.Top.HasValue(2) && Borders.Top.BorderType == BorderStyle.None)
		{
			rowOwnerBorders.Top.HasNoneStyle = true;
		}
		if (Borders.Bottom.HasValue(2) && Borders.Bottom.BorderType == BorderStyle.None)
		{
			rowOwnerBorders.Bottom.HasNoneStyle = true;
		}
		if (Borders.Left.HasValue(2) && Borders.Left.BorderType == BorderStyle.None)
		{
			rowOwnerBorders.Left.HasNoneStyle = true;
		}
		if (Borders.Right.HasValue(2) && Borders.Right.BorderType == BorderStyle.None)
		{
			rowOwnerBorders.Right.HasNoneStyle = true;
		}
		if (Borders.Vertical.HasValue(2) && Borders.Vertical.BorderType == BorderStyle.None)
		{
			rowOwnerBorders.Vertical.HasNoneStyle = true;
		}

		if (Borders.Horizontal.HasValue(2) && Borders.Horizontal.BorderType == BorderStyle.None)
		{
			rowOwnerBorders.Horizontal.HasNoneStyle = true;
		}
	}
	void CheckStyleName(WelriTec.Formatting.XmlTableFormat tableFormat)
	{
		if (!string.IsNullOrEmpty(tableFormat.StyleName))
		{
			return;
		}
	}
	#endregion

	#region LoadTable
	/// <summary>
	/// Reads a tracked change of the row format and then the former properties.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="rowFormat">The row format.</param>
	/// <param name="bodyRow">The object owning the properties.</param>
	void ReadRowFormatRevision(XmlReader reader, WelriTec.Formatting.RowFormat rowFormat, IDocumentObject bodyRow)
	{
		// The flag stays set while the nested properties are read, so ReadTableElement and
		// ReadTableStyleOptions send their output to the revision targets.
		this.formatRevisionEnabled = true;
		string revAuthor = reader.GetAttribute(WelriTec.BookmarkStart.b("", 19), attributeNames[WelriTec.BookmarkStart.b("", 19)]);
		DateTime revDate = sprẩ.kot(reader.GetAttribute(WelriTec.BookmarkStart.b("", 19), attributeNames[WelriTec.BookmarkStart.b("", 19)]));
		// The old format is given the same owner as the live row format before it is wrapped,
		// together with author and date, in the FormatRevisionInfo.
		WelriTec.Formatting.RowFormat oldRowFormat = new RowFormat(document);
		((WelriTec.OwnerHolder)oldRowFormat).ᜀ(rowFormat.OwnerBase);
		((WordAttrCollection)rowFormat).FormatRevision = new FormatRevisionInfo(oldRowFormat, revAuthor, revDate);
		rowFormat.IsChangedFormat = true;
		// Moves from the revision element to its first non-whitespace child, which
		// ReadTableElement then reads (it returns at once if that child is empty).
		reader.Read();
		SkipWhitespace(reader);
		ReadTableElement(reader, bodyRow);
		this.formatRevisionEnabled = false;
	}

	void SkipToEndElement2(XmlReader reader)
	{
		// Consumes one node. If what follows is the end tag of the same element, that is consumed
		// too. For an element with children, the reader stops on its first child.
		string startStr = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		string endStr = reader.LocalName;
		//go to next element after the end of the element.
		if (reader.NodeType == XmlNodeType.EndElement && startStr == endStr)
		{
			reader.Read();
		}
	}
	void ReadTableElement(XmlReader reader, IDocumentObject bodyRow)
	{
		// A self-closing properties element has no children, so nothing is read and the reader is
		// left on it.
		if (reader.IsEmptyElement)
			return;

		string nodeName = reader.LocalName;
		WelriTec.Formatting.RowFormat rowformat = GetRowFormat(bodyRow);
		bool leaveLoad = false;
		reader.Read();
		SkipWhitespace(reader);
		// ownerTable is the table itself or the row's owning table. It is null for any other
		// bodyRow, and the table-level cases depend on it.
		WelriTec.Table ownerTable = bodyRow as WelriTec.Table;
		if (bodyRow is TableRow)
			ownerTable = (bodyRow as TableRow).OwnerTable;

		// The loop ends on the first node whose local name equals the container's name, normally
		// its end tag, or at end of input. Non-element nodes are stepped over.
		while (reader.LocalName != nodeName && !(reader.EOF))
		{
			leaveLoad = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}

			int elementIndex = -1;
			string elementName = reader.LocalName;
			if (elementName != null)
			{
				// The name-to-index dictionary is built once, on first use, and shared by all
				// later calls. It holds 19 names mapped to 0 through 18.
				if (ElementIndexTable.mah == null)
				{
					Dictionary<string, int> indexTable = new Dictionary<string, int>(19);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 0);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 1);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 2);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 3);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 4);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 5);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 6);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 7);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 8);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 9);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 10);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 11);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 12);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 13);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 14);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 15);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 16);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 17);
					indexTable.Add(WelriTec.BookmarkStart.b("", 7), 18);
					ElementIndexTable.mah = indexTable;
				}
				// Names not in the dictionary get -1 and reach the default branch.
				if (!ElementIndexTable.mah.TryGetValue(elementName, out elementIndex))
					elementIndex = -1;
			}

			switch (elementIndex)
			{
				case 0:
					// A bare element with no attributes means true. Otherwise the attribute value
					// decides.
					if (reader.AttributeCount > 0)
						rowformat.Bidi = ReadBoolValue(reader);
					else
						rowformat.Bidi = true;
					break;
				case 1:
					ReadTableStyle(reader, ownerTable);
					break;
				case 2:
					{
						// The type attribute selects one of three branches. Any other type, or a
						// missing one, leaves the width as it was.
						PreferredWidthAttributes width = rowformat.bow(4230) as PreferredWidthAttributes;
						string type = reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), attributeNames[WelriTec.BookmarkStart.b("", 7)]);
						if (type == WelriTec.BookmarkStart.b("", 7))
						{
							width.WidthType = WelriTec.FtsWidth.Auto;
							width.Width = 0f;
						}
						else if (type == WelriTec.BookmarkStart.b("", 7))
						{
							float value = float.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), attributeNames[WelriTec.BookmarkStart.b("", 7)]), CultureInfo.InvariantCulture);
							width.WidthType = WelriTec.FtsWidth.Percentage;
							// The raw value is in fiftieths of a percent, so 5000 gives a Width of
							// 100 and 2500 gives 50.
							width.Width = value / 50;
						}
						else if (type == WelriTec.BookmarkStart.b("", 7))
						{
							// Convert.ToInt32 on a decimal rounds to the nearest integer with ties
							// to even, so a parsed 72.5 becomes 72 and 73.5 becomes 74.
							int leftValue = System.Convert.ToInt32(System.Convert.ToDecimal(ParseTwips2(reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), attributeNames[WelriTec.BookmarkStart.b("", 7)]))));
							width.Width = leftValue;
							width.WidthType = WelriTec.FtsWidth.Point;
						}
						break;
					}
				case 3:
					ReadObjectBorders(reader, bodyRow);
					break;
				case 4:
					{
						// HasCellSpacing is set even when no value is read. float.MaxValue from
						// GetTwipsAttribute is treated as no value, and only the flag changes
						// then.
						rowformat.HasCellSpacing = true;
						float value = GetTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 7), attributeNames[WelriTec.BookmarkStart.b("", 7)]);
						if (value != float.MaxValue)
							rowformat.CellSpacingEx = value;
						break;
					}
				case 5:
					rowformat.HorizontalAlignment = ReadRowAlignment(reader);
					break;
				case 6:
					ReadObjectPaddings(reader, bodyRow);
					break;
				case 7:
					{
						string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), attributeNames[WelriTec.BookmarkStart.b("", 7)]);
						// RowIndent changes only when the attribute is present and not empty.
						if (!string.IsNullOrEmpty(value))
							rowformat.RowIndent = ParsePoints(value);
						break;
					}
				case 8:
					ReadRowLayout(reader, rowformat);
					break;
				case 9:
				// Both revision element names are read the same way.
				case 10:
					ReadRowFormatRevision(reader, rowformat, bodyRow);
					break;
				case 11:
					ownerTable.SetDeleteRev(true);
					break;
				case 12:
					ownerTable.SetInsertRev(true);
					break;
				case 13:
					ReadTablePositioning(reader, ownerTable);
					break;
				case 14:
					ReadTableOverlap(reader, ownerTable);
					break;
				case 15:
					ReadRowShading(reader, rowformat);
					break;
				case 16:
					ReadTableStyleOptions(reader, ownerTable);
					break;
				case 17:
					ReadTableTitle(reader, ownerTable);
					break;
				case 18:
					ReadTableDescription(reader, ownerTable);
					break;
				default:
					// Unknown elements are kept as raw nodes only for tables, not rows. They go to
					// TrackTblFormat inside a revision and to DocxTableFormat otherwise. leaveLoad
					// then leaves the reader where CaptureNode puts it.
					if (reader.LocalName != string.Empty && !(bodyRow is TableRow))
					{
						if (this.formatRevisionEnabled)
							ownerTable.TrackTblFormat.NodeArray2010.Add(CaptureNode(reader));
						else
							ownerTable.DocxTableFormat.NodeArray2010.Add(CaptureNode(reader));
						leaveLoad = true;
					}
					break;
			}
			// Every handled element, and every unknown element under a row, is stepped past with
			// SkipToEndElement2.
			if (!leaveLoad)
				SkipToEndElement2(reader);
			SkipWhitespace(reader);
		}
	}
	void ReadTableTitle(XmlReader reader, WelriTec.Table table)
	{
		// A missing attribute keeps the current title. An empty attribute still replaces it.
		string title = reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), attributeNames[WelriTec.BookmarkStart.b("", 11)]);
		if (title != null)
			table.Title = title;
	}
	void ReadTableDescription(XmlReader reader, WelriTec.Table table)
	{
		// Same rule as the title: only an absent attribute keeps the existing description.
		string description = reader.GetAttribute(WelriTec.BookmarkStart.b("", 16), attributeNames[WelriTec.BookmarkStart.b("", 16)]);
		if (description != null)
			table.TableDescription = description;
	}
	/// <summary>
	/// Reads which conditional formats of the table style the table applies.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="xmlTable"></param>
	void ReadTableStyleOptions(XmlReader reader, WelriTec.Table xmlTable)
	{
		WelriTec.Documents.Converters.TableStyleOptions option;
		string tblLook;
		tblLook = ReadStyleOptionBit(reader, WelriTec.BookmarkStart.b("", 11));
		if (tblLook != null)
		{
			// The string is parsed as hexadecimal. For example, "4A0" is 0x4A0, and XOR with 0x600
			// gives 0x2A0. A single-digit fallback such as "1" becomes 0x601.
			int lookValue = int.Parse(tblLook, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			option = (WelriTec.Documents.Converters.TableStyleOptions)(lookValue ^ 0x600);
			// Inside a revision, the option goes to the RowFormat obtained from the table format's
			// FormatRevision, and the live table format is not changed.
			if (formatRevisionEnabled)
			{
				(xmlTable.TableFormat.FormatRevision.ᜀ() as WelriTec.Formatting.RowFormat).TableOption = option;
				return;
			}
			xmlTable.TableFormat.TableOption = option;
		}
	}

	private bool IsKnownTableAttribute(string A_0)
	{
		// Returns true when the name equals any of the four listed strings.
		return A_0 == WelriTec.BookmarkStart.b("", 9)
			|| A_0 == WelriTec.BookmarkStart.b("", 9)
			|| A_0 == WelriTec.BookmarkStart.b("", 9)
			|| A_0 == WelriTec.BookmarkStart.b("", 9);
	}
	/// <summary>
	/// Extracts the attribute value.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="attributeName">Name of the attribute.</param>
	/// <returns></returns>
	string ReadStyleOptionBit(XmlReader reader, string attributeName)
	{
		string attribuetStr;
		string adjUseBackup;
		string wordBackup;
		// The direct attribute takes precedence. The fallback attribute is consulted only when it
		// is absent, and null is returned when both are missing.
		attribuetStr = reader.GetAttribute(attributeName, attributeNames[WelriTec.BookmarkStart.b("", 11)]);
		if (attribuetStr != null)
			return attribuetStr;

		adjUseBackup = reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), attributeNames[WelriTec.BookmarkStart.b("", 11)]);
		if (adjUseBackup == null)
			return attribuetStr;

		// The hexadecimal fallback becomes a binary string left-padded to 11 digits. For example,
		// "4A0" is 1184, which is "10010100000", so index 5 yields "1". Values wider than 11 bits
		// are not truncated, so the indices then count from the higher bits.
		wordBackup = System.Convert.ToString(System.Convert.ToInt32(adjUseBackup, 16), 2).PadLeft(11, '0');
		if (attributeName == WelriTec.BookmarkStart.b("", 11))
		{
			attribuetStr = wordBackup.Substring(5, 1);
		}
		else if (attributeName == WelriTec.BookmarkStart.b("", 11))
		{
			attribuetStr = wordBackup.Substring(4, 1);
		}
		else if (attributeName == WelriTec.BookmarkStart.b("", 11))
		{
			attribuetStr = wordBackup.Substring(3, 1);
		}
		else if (attributeName == WelriTec.BookmarkStart.b("", 11))
		{
			attribuetStr = wordBackup.Substring(2, 1);
		}
		else if (attributeName == WelriTec.BookmarkStart.b("", 11))
		{
			attribuetStr = wordBackup.Substring(1, 1);
		}
		else if (attributeName == WelriTec.BookmarkStart.b("", 11))
		{
			attribuetStr = wordBackup.Substring(0, 1);
		}
		// If attributeName matches none of the branches, this is still null.
		return attribuetStr;
	}
	#endregion
}
