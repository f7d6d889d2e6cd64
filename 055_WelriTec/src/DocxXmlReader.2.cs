/*
 * Turns table-cell and table-row XML into cell and row formatting. Each method reads attributes
 * from an XmlReader positioned on an element, looks each attribute up by name with the namespace
 * held in attributeDefaults, and writes the parsed value into a TableCell, CellFormat or
 * RowFormat. Lengths taken from the grid or from ParseLengthToTwips are divided by 20 before they
 * are stored as cell widths. String-to-case tables are built on first use and kept in
 * LookupTables, so later calls reuse them. The isListItem field decides whether widths go to
 * TrackCellFormat or CellFormat, and ReadTableRow walks a row's child elements, handing heights to
 * ReadRowHeight and keeping unknown elements in XmlProps2010.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class DocxXmlReader : IDisposable
{
	/// <summary>
	/// Matches the attribute against three keywords for Top, Bottom and Middle; a missing attribute
	/// or any other text leaves the result at Top.
	/// </summary>
	private VerticalAlignment ReadVerticalAlignment(XmlReader reader)
	{
		string alignment = null;
		VerticalAlignment result = VerticalAlignment.Top;
		string value = reader.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
		if (value != null)
		{
			alignment = value;
			if (alignment == ColumnCollection.b("", 2))
			{
				result = VerticalAlignment.Top;
			}
			else if (alignment == ColumnCollection.b("", 2))
			{
				result = VerticalAlignment.Bottom;
			}
			else if (alignment == ColumnCollection.b("", 2))
			{
				result = VerticalAlignment.Middle;
			}
		}
		return result;
	}

	/// <summary>
	/// Leaves TextDirection unchanged when the attribute is missing or empty, while a non-empty
	/// value not found in the table falls to TopToBottom.
	/// </summary>
	private void ReadTextDirection(XmlReader reader, CellFormat cellFormat)
	{
		string direction = reader.GetAttribute(ColumnCollection.b("", 17), attributeDefaults[ColumnCollection.b("", 17)]);
		int value;
		if (string.IsNullOrEmpty(direction))
		{
			return;
		}
		// The keyword table is built on the first call and stored in LookupTables.pbr, so each
		// later call reuses the same six entries.
		Dictionary<string, int> dictionary = LookupTables.pbr;
		if (dictionary == null)
		{
			dictionary = new Dictionary<string, int>(6)
			{
				{
					ColumnCollection.b("", 17),
					0
				},
				{
					ColumnCollection.b("", 17),
					1
				},
				{
					ColumnCollection.b("", 17),
					2
				},
				{
					ColumnCollection.b("", 17),
					3
				},
				{
					ColumnCollection.b("", 17),
					4
				},
				{
					ColumnCollection.b("", 17),
					5
				}
			};
			LookupTables.pbr = dictionary;
		}
		if (dictionary.TryGetValue(direction, out value))
		{
			switch (value)
			{
			case 0:
				cellFormat.TextDirection = TextDirection.LeftToRight;
				break;
			case 1:
				cellFormat.TextDirection = TextDirection.LeftToRightRotated;
				break;
			case 2:
				cellFormat.TextDirection = TextDirection.RightToLeft;
				break;
			case 3:
				cellFormat.TextDirection = TextDirection.RightToLeftRotated;
				break;
			case 4:
				cellFormat.TextDirection = TextDirection.TopToBottomRotated;
				break;
			case 5:
				cellFormat.TextDirection = TextDirection.TopToBottom;
				break;
			default:
				cellFormat.TextDirection = TextDirection.TopToBottom;
				break;
			}
		}
		else
		{
			cellFormat.TextDirection = TextDirection.TopToBottom;
		}
	}

	/// <summary>
	/// A missing type attribute leaves the cell untouched. One keyword marks the cell auto-resized
	/// and stops there, another reads a percentage into Scaling, and any other type is read as a
	/// length and stored in points.
	/// </summary>
	private void ReadCellWidth(XmlReader reader, TableCell cell)
	{
		string widthType = reader.GetAttribute(ColumnCollection.b("", 14), attributeDefaults[ColumnCollection.b("", 14)]);
		if (widthType == null)
		{
			return;
		}
		if (widthType == ColumnCollection.b("", 14))
		{
			cell.CellFormat.IsAutoResized = true;
			return;
		}
		float width;
		if (widthType == ColumnCollection.b("", 14))
		{
			string text = reader.GetAttribute(ColumnCollection.b("", 14), attributeDefaults[ColumnCollection.b("", 14)]);
			Regex regex = new Regex(ColumnCollection.b("", 14));
			// Text not matching the pattern is an integer in fiftieths, so 2500 gives 50; matching
			// text has one fixed substring removed and is parsed as a float as it stands.
			if (!regex.IsMatch(text))
			{
				width = (float)int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture) / 50f;
			}
			else
			{
				width = float.Parse(text.Replace(ColumnCollection.b("", 14), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			cell.Scaling = width;
			cell.WidthType = FtsWidth.Percentage;
			return;
		}
		string value = reader.GetAttribute(ColumnCollection.b("", 14), attributeDefaults[ColumnCollection.b("", 14)]);
		// The result of ParseLengthToTwips is divided by 20, so 1440 becomes 72.
		width = ParseLengthToTwips(value) / 20f;
		// With isListItem set, the width goes to TrackCellFormat instead of CellFormat; the width
		// helpers below make the same choice.
		if (isListItem)
		{
			cell.TrackCellFormat.CellWidth = width;
		}
		else
		{
			cell.CellFormat.CellWidth = width;
		}
		cell.WidthType = FtsWidth.Point;
	}

	/// <summary>
	/// Turns a percentage cell into an absolute width from the last grid entry, scaled first by the
	/// table's Scaling and then by the cell's. For example, a last entry of 9000 with 100 and 50
	/// gives 9000, then 4500. Unlike the other width helpers it does not divide by 20, and it does
	/// nothing when the cell has no row or table.
	/// </summary>
	private void UpdateCellWidth(TableCell cell)
	{
		if (cell.OwnerRow == null)
		{
			return;
		}
		if (cell.OwnerRow.OwnerTable != null)
		{
			List<float> tableGrid = cell.OwnerRow.OwnerTable.TableGrid;
			float width = tableGrid[tableGrid.Count - 1];
			width = width * cell.OwnerRow.OwnerTable.DocxTableFormat.Format.Scaling / 100f;
			if (isListItem)
			{
				cell.TrackCellFormat.CellWidth = width * cell.Scaling / 100f;
			}
			else
			{
				cell.CellFormat.CellWidth = width * cell.Scaling / 100f;
			}
		}
	}

	/// <summary>
	/// TableGrid holds column boundaries, so a column's width is the gap between neighbouring
	/// entries: [0, 2000, 5000] at index 1 gives 3000, stored as 150. With no grid, the table Width
	/// is shared evenly, so 6000 over 3 cells gives 2000, stored as 100, and a zero Width stays 0.
	/// </summary>
	private void ApplyGridColumnWidth(TableCell cell, int columnIndex)
	{
		List<float> list = null;
		float width = 0f;
		if (cell.OwnerRow == null)
		{
			return;
		}
		if (cell.OwnerRow.OwnerTable != null)
		{
			list = cell.OwnerRow.OwnerTable.TableGrid;
			if (list == null || list.Count == 0)
			{
				width = cell.OwnerRow.OwnerTable.Width;
				if (width != 0f)
				{
					width = width / (float)cell.OwnerRow.Cells.Count;
				}
			}
			else if (columnIndex + 1 < list.Count)
			{
				width = list[columnIndex + 1] - list[columnIndex];
			}
			else
			{
				// An index at or past the last boundary leaves the cell width as it was.
				return;
			}
			if (isListItem)
			{
				cell.TrackCellFormat.CellWidth = width / 20f;
			}
			else
			{
				cell.CellFormat.CellWidth = width / 20f;
			}
		}
	}

	/// <summary>
	/// Spans several grid columns at once: index 0 with span 2 over [0, 2000, 5000] gives 5000,
	/// stored as 250. Without a grid, or when the span runs past its end, the width is left
	/// unchanged.
	/// </summary>
	private void ApplyMergedCellWidth(TableCell cell, int columnIndex, int span)
	{
		List<float> list = null;
		float width = 0f;
		if (cell.OwnerRow == null)
		{
			return;
		}
		if (cell.OwnerRow.OwnerTable != null)
		{
			list = cell.OwnerRow.OwnerTable.TableGrid;
			if (list != null && list.Count != 0)
			{
				if (columnIndex + span < list.Count)
				{
					width = list[columnIndex + span] - list[columnIndex];
					if (isListItem)
					{
						cell.TrackCellFormat.CellWidth = width / 20f;
					}
					else
					{
						cell.CellFormat.CellWidth = width / 20f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Needs the reader on the row element itself: a null row raises ArgumentException and a
	/// different element name raises XmlException. An empty element has no children, so the method
	/// returns at once.
	/// </summary>
	private void ReadTableRow(XmlReader reader, TableRow row)
	{
		if (row == null)
		{
			throw new ArgumentException(ColumnCollection.b("", 4));
		}
		if (reader.LocalName != ColumnCollection.b("", 4))
		{
			throw new XmlException(ColumnCollection.b("", 4));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The start name is kept so the loop stops when the reader comes back to a node of the
		// same name, or at end of input.
		string elementName = reader.LocalName;
		bool skipRead = false;
		reader.Read();
		SkipToElement(reader);
		RowFormat rowFormat = row.RowFormat;
		rowFormat.GridBeforeWidth = rowFormat.GridBeforeWidth;
		rowFormat.GridAfterWidth = rowFormat.GridAfterWidth;
		while (reader.LocalName != elementName && !reader.EOF)
		{
			skipRead = false;
			// Text, whitespace and end tags between properties are skipped one node at a time.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			int value = -1;
			bool known = false;
			if (localName != null)
			{
				// Property names map to cases 0 to 10 through a table built once and cached in
				// LookupTables.pbs.
				Dictionary<string, int> dictionary = LookupTables.pbs;
				if (dictionary == null)
				{
					dictionary = new Dictionary<string, int>(11)
					{
						{
							ColumnCollection.b("", 4),
							0
						},
						{
							ColumnCollection.b("", 4),
							1
						},
						{
							ColumnCollection.b("", 4),
							2
						},
						{
							ColumnCollection.b("", 4),
							3
						},
						{
							ColumnCollection.b("", 4),
							4
						},
						{
							ColumnCollection.b("", 4),
							5
						},
						{
							ColumnCollection.b("", 4),
							6
						},
						{
							ColumnCollection.b("", 4),
							7
						},
						{
							ColumnCollection.b("", 4),
							8
						},
						{
							ColumnCollection.b("", 4),
							9
						},
						{
							ColumnCollection.b("", 4),
							10
						}
					};
					LookupTables.pbs = dictionary;
				}
				known = dictionary.TryGetValue(localName, out value);
			}
			if (known && value >= 0 && value <= 10)
			{
				switch (value)
				{
				case 0:
					ReadRowHeight(reader, row);
					break;
				case 1:
				{
					rowFormat.HasCellSpacing = true;
					// A float.MaxValue result from ReadFloatAttribute is treated as no value, so
					// the spacing keeps its old value while HasCellSpacing is still set.
					float cellSpacing = ReadFloatAttribute(reader, ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
					if (cellSpacing != float.MaxValue)
					{
						rowFormat.CellSpacingEx = cellSpacing;
					}
					break;
				}
				case 2:
					row.IsHeader = true;
					break;
				case 3:
					row.IsDeleteRevision = true;
					break;
				case 4:
					row.IsInsertRevision = true;
					break;
				case 5:
					rowFormat.IsBreakAcrossPages = false;
					break;
				case 6:
					// This property is recognised but changes nothing.
					break;
				case 7:
					// GetOptionalAttribute gives null when the element has no attributes, and
					// Convert.ToInt32 turns null into 0, so a bare element sets GridBefore to 0.
					rowFormat.GridBefore = Convert.ToInt32(GetOptionalAttribute(reader, ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]));
					break;
				case 8:
					rowFormat.GridAfter = Convert.ToInt32(GetOptionalAttribute(reader, ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]));
					break;
				case 9:
				{
					// Only the two known type keywords set the before width; a missing or other
					// type leaves it as it is.
					string beforeType = reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
					if (beforeType == null)
					{
						break;
					}
					if (beforeType == ColumnCollection.b("", 4))
					{
						rowFormat.GridBeforeWidth.ᜀ((float)int.Parse(reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)])));
						rowFormat.GridBeforeWidth.ᜀ(FtsWidth.Percentage);
					}
					else if (beforeType == ColumnCollection.b("", 4))
					{
						rowFormat.GridBeforeWidth.ᜀ(FtsWidth.Point);
						rowFormat.GridBeforeWidth.ᜀ((float)int.Parse(reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)])));
					}
					break;
				}
				case 10:
				{
					// Mirrors case 9 but writes GridAfterWidth.
					string afterType = reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
					if (afterType == null)
					{
						break;
					}
					if (afterType == ColumnCollection.b("", 4))
					{
						rowFormat.GridAfterWidth.ᜀ((float)int.Parse(reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)])));
						rowFormat.GridAfterWidth.ᜀ(FtsWidth.Percentage);
					}
					else if (afterType == ColumnCollection.b("", 4))
					{
						rowFormat.GridAfterWidth.ᜀ(FtsWidth.Point);
						rowFormat.GridAfterWidth.ᜀ((float)int.Parse(reader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)])));
					}
					break;
				}
				}
			}
			else if (reader.LocalName != string.Empty)
			{
				// Any other named element is kept whole in XmlProps2010 via CopyNodeToStream.
				// skipRead stops the extra Read, so the loop goes on from wherever that call
				// leaves the reader.
				rowFormat.XmlProps2010.Add(CopyNodeToStream(reader));
				skipRead = true;
			}
			if (!skipRead)
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Returns null at once for an element with no attributes, and a null namespace falls back to
	/// looking the name up without one.
	/// </summary>
	private string GetOptionalAttribute(XmlReader reader, string name, string namespaceUri)
	{
		if (reader.AttributeCount == 0)
		{
			return null;
		}
		if (namespaceUri == null)
		{
			return reader.GetAttribute(name);
		}
		return reader.GetAttribute(name, namespaceUri);
	}

	/// <summary>
	/// Height is set only when the attribute yields something other than the float.MaxValue
	/// sentinel. HeightType becomes Exactly only for one keyword; otherwise it keeps its previous
	/// value.
	/// </summary>
	private void ReadRowHeight(XmlReader reader, TableRow row)
	{
		string text = null;
		float value = ReadFloatAttribute(reader, ColumnCollection.b("", 10), attributeDefaults[ColumnCollection.b("", 10)]);
		if (value != float.MaxValue)
		{
			row.Height = value;
		}
		text = reader.GetAttribute(ColumnCollection.b("", 10), attributeDefaults[ColumnCollection.b("", 10)]);
		if (text != null && text == ColumnCollection.b("", 10))
		{
			row.HeightType = TableRowHeightType.Exactly;
		}
	}
}
