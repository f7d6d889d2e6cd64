/*
 * Reads table cell and row formatting from an XmlReader into the document model and derives cell
 * widths from the owning table's grid. A cell's width comes either from its width attributes
 * (auto, percentage, or a length converted from twips to points) or from the table grid, whose
 * entries are differenced and divided by 20. Row properties are read by walking the child elements
 * of a row-properties element and dispatching on a cached name-to-index lookup. A nested change
 * element sets hasRowContext and recurses, so its properties land on the RowFormat attached
 * through FormatRevision rather than on the row's own; cellRevisionsEnabled redirects cell widths
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class sprἮ : IDisposable
{
	#region	Methods

	private void ReadCellWidth(XmlReader reader, TableCell cell)
	{
		// The `as` cast gives null if the revision format is not a CellFormat, and the later
		// assignments would then throw.
		CellFormat cellFormat = cellRevisionsEnabled ? (cell.CellFormat.FormatRevision.ᜀ() as CellFormat) : cell.CellFormat;
		string attribute = reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
		// With no type attribute the cell's width is left untouched.
		if (attribute == null)
		{
			return;
		}
		if (attribute == BookmarkStart.b("",16))
		{
			cellFormat.IsAutoResized = true;
			return;
		}
		if (attribute == BookmarkStart.b("",16))
		{
			string attribute2 = reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
			Regex regex = new Regex(BookmarkStart.b("",16));
			// A value that fails the pattern is read as an integer in fiftieths of a percent, e.g.
			// "2500" / 50 = 50; a matching value has a suffix stripped and is parsed as a plain
			// float percentage.
			if (!regex.IsMatch(attribute2))
			{
				// int.Parse throws on a non-integer value, and a missing value attribute makes
				// IsMatch throw before this line is reached.
				float percentage = int.Parse(attribute2, NumberStyles.Integer, CultureInfo.InvariantCulture) / 50f;
				cellFormat.WidthUnit = FtsWidth.Percentage;
				cellFormat.CellWidth = percentage;
				return;
			}
			float value = float.Parse(attribute2.Replace(BookmarkStart.b("",16), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
			cellFormat.WidthUnit = FtsWidth.Percentage;
			cellFormat.CellWidth = value;
			return;
		}
		string width = reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
		// Any other type is a length in twips, converted to points, e.g. 1440 twips / 20 = 72
		// points.
		int twips = ParseLengthToTwips(width);
		float points = twips / 20f;
		cellFormat.WidthUnit = FtsWidth.Point;
		cellFormat.CellWidth = points;
	}

	/// <summary>
	/// Takes the last grid entry, scales it by the table's percentage and then by the cell's, e.g.
	/// 200 at table scaling 50 gives 100, and cell scaling 50 gives 50; unlike the grid methods
	/// below it does not divide by 20. The grid must be non-empty, or list.Count - 1 is out of
	/// range.
	/// </summary>
	private void ScaleCellWidth(TableCell cell)
	{
		if (cell.OwnerRow == null)
		{
			return;
		}
		if (cell.OwnerRow.OwnerTable == null)
		{
			return;
		}
		List<float> list = cell.OwnerRow.OwnerTable.TableGrid;
		float width = list[list.Count - 1];
		width = width * cell.OwnerRow.OwnerTable.TableFormat.Scaling / 100f;
		if (!cellRevisionsEnabled)
		{
			cell.CellFormat.CellWidth = width * cell.Scaling / 100f;
			return;
		}
		(cell.CellFormat.FormatRevision.ᜀ() as CellFormat).CellWidth = width * cell.Scaling / 100f;
	}

	/// <summary>
	/// Grid entries are cumulative column positions in twips, so a column's width is the gap to the
	/// next entry, e.g. grid [0, 1440, 2880] with columnIndex 1 gives 1440 twips, or 72 points.
	/// </summary>
	private void ApplyGridColumnWidth(TableCell cell, int columnIndex)
	{
		if (cell.OwnerRow == null)
		{
			return;
		}
		if (cell.OwnerRow.OwnerTable == null)
		{
			return;
		}
		List<float> list = cell.OwnerRow.OwnerTable.TableGrid;
		float width = 0f;
		if (list != null && list.Count != 0)
		{
			// The last grid position has no right edge, so that index or any beyond it leaves the
			// width unchanged.
			if (columnIndex + 1 >= list.Count)
			{
				return;
			}
			width = list[columnIndex + 1] - list[columnIndex];
		}
		else
		{
			// Without a grid the table width is split evenly over the row's cells; a zero table
			// width leaves width at 0, and 0 is still written below.
			float tableWidth = cell.OwnerRow.OwnerTable.Width;
			if (tableWidth != 0f)
			{
				width = tableWidth / cell.OwnerRow.Cells.Count;
			}
		}
		if (!cellRevisionsEnabled)
		{
			cell.CellFormat.CellWidth = width / 20f;
			return;
		}
		(cell.CellFormat.FormatRevision.ᜀ() as CellFormat).CellWidth = width / 20f;
	}

	/// <summary>
	/// Same as ApplyGridColumnWidth but spanning several columns, e.g. grid [0, 1000, 2000, 3000],
	/// columnIndex 0, span 2 gives 2000 twips, or 100 points; with no grid nothing is written.
	/// </summary>
	private void ApplyGridSpanWidth(TableCell cell, int columnIndex, int span)
	{
		if (cell.OwnerRow == null)
		{
			return;
		}
		if (cell.OwnerRow.OwnerTable == null)
		{
			return;
		}
		List<float> list = cell.OwnerRow.OwnerTable.TableGrid;
		if (list == null || list.Count == 0)
		{
			return;
		}
		float width = 0f;
		if (columnIndex + span >= list.Count)
		{
			return;
		}
		width = list[columnIndex + span] - list[columnIndex];
		if (!cellRevisionsEnabled)
		{
			cell.CellFormat.CellWidth = width / 20f;
			return;
		}
		(cell.CellFormat.FormatRevision.ᜀ() as CellFormat).CellWidth = width / 20f;
	}

	/// <summary>
	/// The reader must be on the row-properties element; on return it sits on that element's end
	/// tag, or on the element itself if it was empty.
	/// </summary>
	private void ReadRowFormat(XmlReader reader, TableRow row)
	{
		if (row == null)
		{
			throw new ArgumentException(BookmarkStart.b("",16));
		}
		if (reader.LocalName != BookmarkStart.b("",16))
		{
			throw new XmlException(BookmarkStart.b("",16));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The start element's name is kept so the loop can stop at its matching end tag.
		string text = reader.LocalName;
		bool flag = false;
		reader.Read();
		SkipWhitespaceNodes(reader);
		RowFormat rowFormat = row.RowFormat;
		if (hasRowContext)
		{
			rowFormat = row.RowFormat.FormatRevision.ᜀ() as RowFormat;
		}
		rowFormat.GridBeforeWidth = rowFormat.GridBeforeWidth;
		rowFormat.GridAfterWidth = rowFormat.GridAfterWidth;
		// Stops on the first node with the same local name, which is the closing tag, or at end of
		// input.
		while (reader.LocalName != text && !reader.EOF)
		{
			// flag records that a handler has already moved the reader past the current node, so
			// the loop must not call Read again.
			flag = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string name = reader.LocalName;
			int index = -1;
			if (name != null)
			{
				// The name table is built once and kept in a static field, so every later call
				// reuses it.
				if (AttributeLookup.lzy == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
					dictionary.Add(BookmarkStart.b("",16), 0);
					dictionary.Add(BookmarkStart.b("",16), 1);
					dictionary.Add(BookmarkStart.b("",16), 2);
					dictionary.Add(BookmarkStart.b("",16), 3);
					dictionary.Add(BookmarkStart.b("",16), 4);
					dictionary.Add(BookmarkStart.b("",16), 5);
					dictionary.Add(BookmarkStart.b("",16), 6);
					dictionary.Add(BookmarkStart.b("",16), 7);
					dictionary.Add(BookmarkStart.b("",16), 8);
					dictionary.Add(BookmarkStart.b("",16), 9);
					dictionary.Add(BookmarkStart.b("",16), 10);
					dictionary.Add(BookmarkStart.b("",16), 11);
					AttributeLookup.lzy = dictionary;
				}
				// Names not in the table fall through to the default branch.
				if (!AttributeLookup.lzy.TryGetValue(name, out index))
				{
					index = -1;
				}
			}
			switch (index)
			{
			case 0:
				ReadRowHeight(reader, row);
				break;
			case 1:
			{
				rowFormat.HasCellSpacing = true;
				float spacing = ReadTwipsAttribute(reader, BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
				// float.MaxValue is the sentinel for an absent or unreadable value, which keeps
				// the current spacing.
				if (spacing != float.MaxValue)
				{
					rowFormat.CellSpacingEx = spacing;
				}
				break;
			}
			case 2:
				rowFormat.IsHeader = true;
				break;
			case 3:
			{
				rowFormat.IsDeleteRevision = true;
				string author = reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
				DateTime date = sprẩ.koo(reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]));
				rowFormat.DeleteRevision = new ParagraphFrame(EditRevisionType.Deletion, author, date);
				break;
			}
			case 4:
			{
				rowFormat.IsInsertRevision = true;
				string author = reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
				DateTime date = sprẩ.koo(reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]));
				((WordAttrCollection)rowFormat).InsertRevision = new ParagraphFrame(EditRevisionType.Insertion, author, date);
				break;
			}
			case 5:
				// The element's presence alone turns off breaking across pages; its attributes are
				// not read.
				rowFormat.IsBreakAcrossPages = false;
				break;
			case 6:
				break;
			case 7:
				// A missing attribute yields null, which Convert.ToInt32 turns into 0.
				rowFormat.GridBefore = Convert.ToInt32(GetAttributeOrDefault(reader, BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]));
				break;
			case 8:
				rowFormat.GridAfter = Convert.ToInt32(GetAttributeOrDefault(reader, BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]));
				break;
			case 9:
			{
				string widthType = reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
				if (widthType == null)
				{
					break;
				}
				if (widthType == BookmarkStart.b("",16))
				{
					// int.Parse here uses the current culture and throws if the value attribute is
					// absent or not an integer.
					rowFormat.GridBeforeWidth.ᜀ((float)int.Parse(reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)])));
					rowFormat.GridBeforeWidth.ᜀ(FtsWidth.Percentage);
				}
				else if (widthType == BookmarkStart.b("",16))
				{
					rowFormat.GridBeforeWidth.ᜀ(FtsWidth.Point);
					rowFormat.GridBeforeWidth.ᜀ((float)int.Parse(reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)])));
				}
				break;
			}
			case 10:
			{
				string widthType = reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
				if (widthType == null)
				{
					break;
				}
				if (widthType == BookmarkStart.b("",16))
				{
					rowFormat.GridAfterWidth.ᜀ((float)int.Parse(reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)])));
					rowFormat.GridAfterWidth.ᜀ(FtsWidth.Percentage);
				}
				else if (widthType == BookmarkStart.b("",16))
				{
					rowFormat.GridAfterWidth.ᜀ(FtsWidth.Point);
					rowFormat.GridAfterWidth.ᜀ((float)int.Parse(reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)])));
				}
				break;
			}
			case 11:
			{
				// Raising hasRowContext before recursing makes the nested ReadRowFormat and
				// ReadRowHeight write to the revision RowFormat.
				hasRowContext = true;
				string author = reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
				DateTime date = sprẩ.koo(reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]));
				// Moves into the change element's children so the recursive call starts on the
				// inner properties element, which it checks by name.
				reader.Read();
				SkipWhitespaceNodes(reader);
				// The revision RowFormat is created only once per row format, so repeated change
				// elements share it, but author and date come from the first.
				if (!rowFormat.IsChangedFormat)
				{
					rowFormat.IsChangedFormat = true;
					RowFormat revisionFormat = new RowFormat((IDocument)document);
					((WordAttrCollection)rowFormat).FormatRevision = new RevisionInfo(revisionFormat, author, date);
					((OwnerHolder)revisionFormat).ᜀ(rowFormat.OwnerBase);
				}
				ReadRowFormat(reader, row);
				hasRowContext = false;
				break;
			}
			default:
				// Unrecognised elements are kept as captured nodes in XmlProps2010, and flag is
				// set because the capture is treated as having consumed the node.
				if (reader.LocalName != string.Empty)
				{
					rowFormat.XmlProps2010.Add(CaptureNodeToStream(reader));
					flag = true;
				}
				break;
			}
			if (!flag)
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Returns null when the element has no attributes, and uses the namespace-less lookup when no
	/// namespace is given.
	/// </summary>
	private string GetAttributeOrDefault(XmlReader reader, string localName, string namespaceUri)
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
		float height = ReadTwipsAttribute(reader, BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
		RowFormat rowFormat = row.RowFormat;
		if (hasRowContext)
		{
			rowFormat = row.RowFormat.FormatRevision.ᜀ() as RowFormat;
		}
		// The height is kept unless the sentinel signals that no usable value was read.
		if (height != float.MaxValue)
		{
			rowFormat.Height = height;
		}
		string text = reader.GetAttribute(BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);
		// Only one rule value changes HeightType; any other or missing value keeps the current
		// type.
		if (text != null && text == BookmarkStart.b("",16))
		{
			rowFormat.HeightType = TableRowHeightType.Exactly;
		}
	}

	/// <summary>
	/// Copies a non-default table format onto the row, including scaling and layout type.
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
		// Border adjustment depends on a non-empty string entry stored under key 4006 in the table
		// format.
		if (string.IsNullOrEmpty((string)table.TableFormat.ᜀ(4006)))
		{
			return;
		}
		Borders borders = table.TableFormat.Borders;
		Borders borders2 = row.RowFormat.Borders;
		// For each of the six edges, a table border that is set with style None is marked
		// HasNoneStyle on the row, so the row records the explicit none rather than just carrying
		// no border.
		if (borders.Bottom.HasValue(2) && borders.Bottom.BorderType == BorderStyle.None)
		{
			borders2.Bottom.HasNoneStyle = true;
		}
		if (borders.Left.HasValue(2) && borders.Left.BorderType == BorderStyle.None)
		{
			borders2.Left.HasNoneStyle = true;
		}
		if (borders.Right.HasValue(2) && borders.Right.BorderType == BorderStyle.None)
		{
			borders2.Right.HasNoneStyle = true;
		}
		if (borders.Top.HasValue(2) && borders.Top.BorderType == BorderStyle.None)
		{
			borders2.Top.HasNoneStyle = true;
		}
		if (borders.Horizontal.HasValue(2) && borders.Horizontal.BorderType == BorderStyle.None)
		{
			borders2.Horizontal.HasNoneStyle = true;
		}
		if (borders.Vertical.HasValue(2) && borders.Vertical.BorderType == BorderStyle.None)
		{
			borders2.Vertical.HasNoneStyle = true;
		}
	}

	#endregion
}
