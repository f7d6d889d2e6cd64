/*
 * Reads table cell widths and row formatting from an XmlReader positioned inside a table and
 * writes them into cell and row format objects, converting grid and length values into points or
 * percentages. Each reader first picks its target, either the live format or the attribute object
 * held by that format's FormatRevision, depending on the cellBordersEnabled or isInRevision flag.
 * ReadRowFormat walks the child elements of a row-properties element and dispatches each through a
 * lazily built name table, recursing once for a nested element while isInRevision is set.
 * Unrecognized children are kept in XmlProps2010, and the ApplyXxx helpers derive widths from the
 * owning table's TableGrid or copy table settings onto a row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class TextBoxParser : IDisposable
{
	/// <summary>
	/// Returns without changes when the width-type attribute is missing; otherwise sets
	/// auto-resize, a percentage or a point width from the element's width attribute. When
	/// cellBordersEnabled is set, the cell's FormatRevision must already exist, because the values
	/// go into its attribute object instead of the live CellFormat.
	/// </summary>
	private void ReadCellWidth(XmlReader reader, TableCell cell)
	{
		int key = 16;
		CellFormat format;
		if (cellBordersEnabled)
		{
			format = cell.CellFormat.FormatRevision.GetAttributes() as CellFormat;
		}
		else
		{
			format = cell.CellFormat;
		}
		string widthType = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
		if (widthType == null)
		{
			return;
		}
		if (widthType == BookmarkStart.b("", key))
		{
			format.IsAutoResized = true;
			return;
		}
		if (widthType == BookmarkStart.b("", key))
		{
			string width = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
			Regex regex = new Regex(BookmarkStart.b("", key));
			if (!regex.IsMatch(width))
			{
				// In this branch the width must be plain integer text, or int.Parse throws
				// FormatException; it is divided by 50, so "2500" becomes 50 with the Percentage
				// unit.
				float percent = int.Parse(width, NumberStyles.Integer, CultureInfo.InvariantCulture) / 50f;
				format.WidthUnit = ImageKind.Percentage;
				format.CellWidth = percent;
				return;
			}
			// Here a configured marker is stripped and the rest parsed as a float, which is stored
			// as the percentage without the division by 50.
			float value = float.Parse(width.Replace(BookmarkStart.b("", key), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
			format.WidthUnit = ImageKind.Percentage;
			format.CellWidth = value;
			return;
		}
		string attribute = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
		int twips = ParseLengthToTwips(attribute);
		// ParseLengthToTwips yields twips and 20 twips make one point, so 1440 becomes 72 points.
		float cellWidth = twips / 20f;
		format.WidthUnit = ImageKind.Point;
		format.CellWidth = cellWidth;
	}

	/// <summary>
	/// Expects a non-null, non-empty TableGrid and uses its last entry, scaled first by the table's
	/// Scaling percent and then by the cell's; for example 400 with table scaling 50 and cell
	/// scaling 100 gives 200.
	/// </summary>
	private void ApplyCellWidth(TableCell cell)
	{
		if (cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null)
		{
			return;
		}
		List<float> grid = cell.OwnerRow.OwnerTable.TableGrid;
		float width = grid[grid.Count - 1];
		width = width * cell.OwnerRow.OwnerTable.TableFormat.Scaling / 100f;
		if (cellBordersEnabled)
		{
			(cell.CellFormat.FormatRevision.GetAttributes() as CellFormat).CellWidth = width * cell.Scaling / 100f;
			return;
		}
		cell.CellFormat.CellWidth = width * cell.Scaling / 100f;
	}

	/// <summary>
	/// Treats the grid entries as cumulative boundaries, so a column's width is the difference of
	/// two neighbours divided by 20; with grid [0, 1440, 4320], column 1 gets 2880 / 20 = 144. A
	/// column index at or past the last entry leaves the width unchanged.
	/// </summary>
	private void ApplyGridColumnWidth(TableCell cell, int columnIndex)
	{
		if (cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null)
		{
			return;
		}
		List<float> grid = cell.OwnerRow.OwnerTable.TableGrid;
		float width = 0f;
		if (grid != null && grid.Count != 0)
		{
			if (columnIndex + 1 >= grid.Count)
			{
				return;
			}
			width = grid[columnIndex + 1] - grid[columnIndex];
		}
		else
		{
			// Without a grid the table Width is shared equally among the row's cells; a zero Width
			// leaves width at 0, and the cell width is still set to 0.
			float tableWidth = cell.OwnerRow.OwnerTable.Width;
			if (tableWidth != 0f)
			{
				width = tableWidth / cell.OwnerRow.Cells.Count;
			}
		}
		if (cellBordersEnabled)
		{
			(cell.CellFormat.FormatRevision.GetAttributes() as CellFormat).CellWidth = width / 20f;
			return;
		}
		cell.CellFormat.CellWidth = width / 20f;
	}

	/// <summary>
	/// Like ApplyGridColumnWidth but across span columns, with no fallback when the grid is missing
	/// or empty; with grid [0, 1440, 4320, 5760], column 0 and span 2 give 4320 / 20 = 216. If
	/// columnIndex + span reaches past the last entry, nothing changes.
	/// </summary>
	private void ApplySpannedWidth(TableCell cell, int columnIndex, int span)
	{
		if (cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null)
		{
			return;
		}
		List<float> grid = cell.OwnerRow.OwnerTable.TableGrid;
		if (grid == null || grid.Count == 0)
		{
			return;
		}
		float width = 0f;
		if (columnIndex + span >= grid.Count)
		{
			return;
		}
		width = grid[columnIndex + span] - grid[columnIndex];
		if (cellBordersEnabled)
		{
			(cell.CellFormat.FormatRevision.GetAttributes() as CellFormat).CellWidth = width / 20f;
			return;
		}
		cell.CellFormat.CellWidth = width / 20f;
	}

	/// <summary>
	/// Requires a non-null row and a reader on the row-properties element, otherwise it throws; an
	/// empty element returns without moving the reader. The loop stops at the next node with the
	/// same local name, normally the end tag, or at end of file.
	/// </summary>
	private void ReadRowFormat(XmlReader reader, TableRow row)
	{
		int key = 8;
		if (row == null)
		{
			throw new ArgumentException(BookmarkStart.b("", key));
		}
		if (reader.LocalName != BookmarkStart.b("", key))
		{
			throw new XmlException(BookmarkStart.b("", key));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		RowFormat format = row.RowFormat;
		// isInRevision is true only during the recursive call made for case 11, so nested
		// properties land in the revision's RowFormat.
		if (isInRevision)
		{
			format = row.RowFormat.FormatRevision.GetAttributes() as RowFormat;
		}
		format.GridBeforeWidth = format.GridBeforeWidth;
		format.GridAfterWidth = format.GridAfterWidth;
		while (reader.LocalName != elementName && !reader.EOF)
		{
			bool consumed = false;
			// Text, whitespace and child end tags are skipped without dispatch.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			bool recognized = false;
			string name = reader.LocalName;
			if (name != null)
			{
				// The name-to-case table is built on first use and kept in the static
				// LookupTables.ahru, so later rows reuse it; its twelve entries map to cases 0 to
				// 11.
				if (LookupTables.ahru == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
					dictionary.Add(BookmarkStart.b("", key), 0);
					dictionary.Add(BookmarkStart.b("", key), 1);
					dictionary.Add(BookmarkStart.b("", key), 2);
					dictionary.Add(BookmarkStart.b("", key), 3);
					dictionary.Add(BookmarkStart.b("", key), 4);
					dictionary.Add(BookmarkStart.b("", key), 5);
					dictionary.Add(BookmarkStart.b("", key), 6);
					dictionary.Add(BookmarkStart.b("", key), 7);
					dictionary.Add(BookmarkStart.b("", key), 8);
					dictionary.Add(BookmarkStart.b("", key), 9);
					dictionary.Add(BookmarkStart.b("", key), 10);
					dictionary.Add(BookmarkStart.b("", key), 11);
					LookupTables.ahru = dictionary;
				}
				int propertyIndex;
				if (LookupTables.ahru.TryGetValue(name, out propertyIndex))
				{
					recognized = true;
					switch (propertyIndex)
					{
					case 0:
						ReadRowHeight(reader, row);
						break;
					case 1:
					{
						format.HasCellSpacing = true;
						// A float.MaxValue result from ReadTwipsAttribute leaves CellSpacingEx
						// unchanged, though HasCellSpacing is already set.
						float cellSpacing = ReadTwipsAttribute(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						if (cellSpacing != float.MaxValue)
						{
							format.CellSpacingEx = cellSpacing;
						}
						break;
					}
					case 2:
						format.IsHeader = true;
						break;
					case 3:
					{
						format.IsDeleteRevision = true;
						string author = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						// The revision author and date come from attributes of the same element;
						// ValueConverter.aden turns the date text into a DateTime.
						DateTime date = ValueConverter.aden(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
						format.DeleteRevision = new Revision(Lighting.Deletion, author, date);
						break;
					}
					case 4:
					{
						format.IsInsertRevision = true;
						string author = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						DateTime date = ValueConverter.aden(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
						format.InsertRevision = new Revision(Lighting.Insertion, author, date);
						break;
					}
					case 5:
						format.IsBreakAcrossPages = false;
						break;
					case 6:
						// Recognized but stored nowhere, so this element is also kept out of
						// XmlProps2010.
						break;
					case 7:
						// GetAttributeValue returns null when the element has no attributes, and
						// Convert.ToInt32 turns null into 0; non-numeric text throws
						// FormatException.
						format.GridBefore = Convert.ToInt32(GetAttributeValue(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
						break;
					case 8:
						format.GridAfter = Convert.ToInt32(GetAttributeValue(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
						break;
					case 9:
					{
						// The type attribute picks the unit: one value stores the parsed integer
						// through vpg with the Percentage unit via vpi, another the Point unit;
						// any other type leaves GridBeforeWidth untouched.
						string beforeType = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						if (beforeType != null)
						{
							if (beforeType == BookmarkStart.b("", key))
							{
								format.GridBeforeWidth.vpg(int.Parse(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)])));
								format.GridBeforeWidth.vpi(ImageKind.Percentage);
							}
							else if (beforeType == BookmarkStart.b("", key))
							{
								format.GridBeforeWidth.vpi(ImageKind.Point);
								format.GridBeforeWidth.vpg(int.Parse(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)])));
							}
						}
						break;
					}
					case 10:
					{
						string afterType = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						if (afterType != null)
						{
							if (afterType == BookmarkStart.b("", key))
							{
								format.GridAfterWidth.vpg(int.Parse(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)])));
								format.GridAfterWidth.vpi(ImageKind.Percentage);
							}
							else if (afterType == BookmarkStart.b("", key))
							{
								format.GridAfterWidth.vpi(ImageKind.Point);
								format.GridAfterWidth.vpg(int.Parse(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)])));
							}
						}
						break;
					}
					case 11:
					{
						// The flag is set before recursing so ReadRowFormat and ReadRowHeight
						// write into the revision copy; the reader is moved past this element onto
						// the nested row-properties element the recursive call expects.
						isInRevision = true;
						string author = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						DateTime date = ValueConverter.aden(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
						reader.Read();
						SkipWhitespace(reader);
						// The revision RowFormat is created only once per format, so repeated
						// elements reuse the same FormatRevision with the first author and date.
						if (!format.IsChangedFormat)
						{
							format.IsChangedFormat = true;
							RowFormat changedFormat = new RowFormat(document);
							format.FormatRevision = new FormatRevision2(changedFormat, author, date);
							changedFormat.aou(format.OwnerBase);
						}
						ReadRowFormat(reader, row);
						isInRevision = false;
						break;
					}
					default:
						recognized = false;
						break;
					}
				}
			}
			// Unrecognized elements are copied via CopyNodeToStream, and consumed stops the loop
			// from calling Read again after the copy.
			if (!recognized && reader.LocalName != string.Empty)
			{
				format.XmlProps2010.Add(CopyNodeToStream(reader));
				consumed = true;
			}
			if (!consumed)
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Returns null for an element with no attributes, otherwise a namespaced lookup when
	/// namespaceUri is non-null and a plain lookup when it is null.
	/// </summary>
	private string GetAttributeValue(XmlReader reader, string name, string namespaceUri)
	{
		if (reader.AttributeCount == 0)
		{
			return null;
		}
		if (namespaceUri != null)
		{
			return reader.GetAttribute(name, namespaceUri);
		}
		return reader.GetAttribute(name);
	}

	/// <summary>
	/// A float.MaxValue height from ReadTwipsAttribute leaves Height unchanged; only the one
	/// matching rule value sets Exactly, and any other rule leaves HeightType as it was.
	/// </summary>
	private void ReadRowHeight(XmlReader reader, TableRow row)
	{
		int key = 14;
		float height = ReadTwipsAttribute(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
		RowFormat format = row.RowFormat;
		if (isInRevision)
		{
			format = row.RowFormat.FormatRevision.GetAttributes() as RowFormat;
		}
		if (height != float.MaxValue)
		{
			format.Height = height;
		}
		string heightRule = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
		if (heightRule != null && heightRule == BookmarkStart.b("", key))
		{
			format.HeightType = TableRowHeightType.Exactly;
		}
	}

	/// <summary>
	/// A default table format leaves the row alone; otherwise the table's properties, Scaling and
	/// LayoutType are copied onto the row. Border flags are then transferred only when property
	/// 4006 holds a non-empty string: each of the six sides explicitly set to None on the table
	/// marks the same row side with HasNoneStyle.
	/// </summary>
	private void ApplyTableBorders(TableRow row, Table table)
	{
		if (table.TableFormat.IsDefault)
		{
			return;
		}
		table.TableFormat.CopyPropertiesTo(row.RowFormat);
		row.RowFormat.Scaling = table.TableFormat.Scaling;
		row.RowFormat.LayoutType = table.TableFormat.LayoutType;
		if (string.IsNullOrEmpty((string)table.TableFormat.eoo(4006)))
		{
			return;
		}
		Borders tableBorders = table.TableFormat.Borders;
		Borders rowBorders = row.RowFormat.Borders;
		if (tableBorders.Bottom.HasValue(2) && tableBorders.Bottom.BorderType == BorderStyle.None)
		{
			rowBorders.Bottom.HasNoneStyle = true;
		}
		if (tableBorders.Left.HasValue(2) && tableBorders.Left.BorderType == BorderStyle.None)
		{
			rowBorders.Left.HasNoneStyle = true;
		}
		if (tableBorders.Right.HasValue(2) && tableBorders.Right.BorderType == BorderStyle.None)
		{
			rowBorders.Right.HasNoneStyle = true;
		}
		if (tableBorders.Top.HasValue(2) && tableBorders.Top.BorderType == BorderStyle.None)
		{
			rowBorders.Top.HasNoneStyle = true;
		}
		if (tableBorders.Horizontal.HasValue(2) && tableBorders.Horizontal.BorderType == BorderStyle.None)
		{
			rowBorders.Horizontal.HasNoneStyle = true;
		}
		if (tableBorders.Vertical.HasValue(2) && tableBorders.Vertical.BorderType == BorderStyle.None)
		{
			rowBorders.Vertical.HasNoneStyle = true;
		}
	}

	private void CheckStyleName(XmlTableFormat format)
	{
		string.IsNullOrEmpty(format.StyleName);
	}
}
