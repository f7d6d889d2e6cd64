/*
 * Writes, for one table row or one table cell, a single element recording which conditional parts
 * of the table's style apply at that position, or writes nothing when none do. Each method finds
 * the owning table's style by name in the document and stops early if that style is missing or has
 * no conditional styles. It then walks the style's conditional-format kinds and sets one of twelve
 * string flags for each kind whose position test and table option both hold. The flags are joined
 * into a combined conditions value, which is written as the first attribute, followed by each flag
 * as its own attribute, through the shared writer and tagNames map.
 */
using System.Collections.Generic;
using System;

internal partial class DocxPackageWriter : System.IDisposable
{
	/// <summary>
	/// Handles only the row-level kinds (odd and even row banding, first row, last row); the column
	/// and corner flags keep their initial values here.
	/// </summary>
	private void ApplyRowStyle(WelriTec.TableRow row)
	{
		string styleName = row.OwnerTable.TableStyleName;
		// While a revision is being written, the style name comes from property 4006 of the row's
		// original format instead of the table's current TableStyleName; a null value there is
		// replaced by string.Empty before the lookup.
		if (isWritingRevision)
		{
			object revisedStyleName = (row.RowFormat.FormatRevision.GetOriginalFormat() as WelriTec.Formatting.RowFormat).GetPropertyValue(4006);
			if (revisedStyleName == null)
			{
				styleName = string.Empty;
			}
			else
			{
				styleName = (string)revisedStyleName;
			}
		}
		// Nothing is written when no table style with this name exists in the document's style
		// collection.
		WelriTec.Interface.IStyle style = document.Styles.FindByName(styleName, WelriTec.Documents.StyleType.TableStyle);
		if (style == null)
		{
			return;
		}
		// A style without conditional styles cannot mark any position, so the method leaves before
		// doing any index work.
		if ((style as TableStyle2).GetConditionalStyles().Count <= 0)
		{
			return;
		}
		// The zero-based row position drives every test below, together with the table's
		// Rows.Count.
		int rowIndex = row.GetRowIndex();
		WelriTec.Table table = row.OwnerTable;
		// Each flag starts from this initial value, and only a matching case in the switch below
		// replaces it.
		string firstRow = WelriTec.BookmarkStart.DecryptString("", 11);
		string lastRow = WelriTec.BookmarkStart.DecryptString("", 11);
		string firstColumn = WelriTec.BookmarkStart.DecryptString("", 11);
		string lastColumn = WelriTec.BookmarkStart.DecryptString("", 11);
		string oddColumnBand = WelriTec.BookmarkStart.DecryptString("", 11);
		string evenColumnBand = WelriTec.BookmarkStart.DecryptString("", 11);
		string oddRowBand = WelriTec.BookmarkStart.DecryptString("", 11);
		string evenRowBand = WelriTec.BookmarkStart.DecryptString("", 11);
		string firstRowFirstColumn = WelriTec.BookmarkStart.DecryptString("", 11);
		string firstRowLastColumn = WelriTec.BookmarkStart.DecryptString("", 11);
		string lastRowFirstColumn = WelriTec.BookmarkStart.DecryptString("", 11);
		string lastRowLastColumn = WelriTec.BookmarkStart.DecryptString("", 11);
		// The struct enumerator is disposed in the finally block, as a foreach would do; key order
		// does not matter, because each case sets only its own flag.
		System.Collections.Generic.Dictionary<WelriTec.Documents.ConditionalFormattingCode, TableStyle2>.KeyCollection.Enumerator kinds = (style as TableStyle2).GetConditionalStyles().Keys.GetEnumerator();
		try
		{
			while (kinds.MoveNext())
			{
				WelriTec.Documents.ConditionalFormattingCode kind = kinds.Current;
				switch (kind)
				{
				// The last row is never banded. With 5 rows (indexes 0 to 4), rows 1 and 3 are
				// odd-banded; row 4 is skipped because it is the last row.
				case WelriTec.Documents.ConditionalFormattingCode.OddRowBanding:
					if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows)
					{
						oddRowBand = WelriTec.BookmarkStart.DecryptString("", 11);
					}
					break;
				// Row 0 and the last row are excluded. With 5 rows, only row 2 gets even banding,
				// and only when ApplyStyleForBandedRows is set.
				case WelriTec.Documents.ConditionalFormattingCode.EvenRowBanding:
					if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows)
					{
						evenRowBand = WelriTec.BookmarkStart.DecryptString("", 11);
					}
					break;
				// Only index 0 qualifies, and only when the table enables its header row.
				case WelriTec.Documents.ConditionalFormattingCode.FirstRow:
					if (rowIndex == 0 && table.ApplyStyleForHeaderRow)
					{
						firstRow = WelriTec.BookmarkStart.DecryptString("", 11);
					}
					break;
				// The rowIndex != 0 test means a one-row table is marked only as the first row,
				// never as the last row as well.
				case WelriTec.Documents.ConditionalFormattingCode.LastRow:
					if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && table.ApplyStyleForLastRow)
					{
						lastRow = WelriTec.BookmarkStart.DecryptString("", 11);
					}
					break;
				}
			}
		}
		finally
		{
			kinds.Dispose();
		}
		// The flags are joined in this fixed order to form the value of the first attribute, so
		// reordering them changes what is written.
		string conditions = string.Concat(new string[]
		{
			firstRow, lastRow, firstColumn, lastColumn, oddColumnBand, evenColumnBand,
			oddRowBand, evenRowBand, firstRowLastColumn, firstRowFirstColumn, lastRowLastColumn, lastRowFirstColumn
		});
		// When the combined value equals this comparison value, the method returns without opening
		// an element.
		if (conditions == WelriTec.BookmarkStart.DecryptString("", 11))
		{
			return;
		}
		// Opens the element, writes the combined value and then each of the twelve flags as
		// separate attributes, and closes the element; the start and end calls must stay paired.
		writer.WriteStartElement(WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)]);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], conditions);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], firstRow);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], lastRow);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], firstColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], lastColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], oddColumnBand);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], evenColumnBand);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], oddRowBand);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], evenRowBand);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], firstRowFirstColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], firstRowLastColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], lastRowFirstColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 11), WelriTec.BookmarkStart.DecryptString("", 11), tagNames[WelriTec.BookmarkStart.DecryptString("", 11)], lastRowLastColumn);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Handles the column-banding, first and last column, and four corner kinds; it always uses the
	/// table's current TableStyleName, with no revision branch like the row method's.
	/// </summary>
	private void ApplyCellStyle(WelriTec.TableCell cell)
	{
		WelriTec.Interface.IStyle style = document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, WelriTec.Documents.StyleType.TableStyle);
		if (style == null)
		{
			return;
		}
		if ((style as TableStyle2).GetConditionalStyles().Count <= 0)
		{
			return;
		}
		// The position within the owning row; the row's own position is needed for the corner
		// tests.
		int cellIndex = cell.GetCellIndex();
		int rowIndex = cell.OwnerRow.GetRowIndex();
		WelriTec.Table table = cell.OwnerRow.OwnerTable;
		string firstRow = WelriTec.BookmarkStart.DecryptString("", 8);
		string lastRow = WelriTec.BookmarkStart.DecryptString("", 8);
		string firstColumn = WelriTec.BookmarkStart.DecryptString("", 8);
		string lastColumn = WelriTec.BookmarkStart.DecryptString("", 8);
		string oddColumnBand = WelriTec.BookmarkStart.DecryptString("", 8);
		string evenColumnBand = WelriTec.BookmarkStart.DecryptString("", 8);
		string oddRowBand = WelriTec.BookmarkStart.DecryptString("", 8);
		string evenRowBand = WelriTec.BookmarkStart.DecryptString("", 8);
		string firstRowFirstColumn = WelriTec.BookmarkStart.DecryptString("", 8);
		string firstRowLastColumn = WelriTec.BookmarkStart.DecryptString("", 8);
		string lastRowFirstColumn = WelriTec.BookmarkStart.DecryptString("", 8);
		string lastRowLastColumn = WelriTec.BookmarkStart.DecryptString("", 8);
		System.Collections.Generic.Dictionary<WelriTec.Documents.ConditionalFormattingCode, TableStyle2>.KeyCollection.Enumerator kinds = (style as TableStyle2).GetConditionalStyles().Keys.GetEnumerator();
		try
		{
			while (kinds.MoveNext())
			{
				WelriTec.Documents.ConditionalFormattingCode kind = kinds.Current;
				// Both limits are recomputed on each pass, but they do not change during the loop.
				int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
				int lastRowIndex = table.Rows.Count - 1;
				switch (kind)
				{
				// With 4 cells (indexes 0 to 3), cells 1 and 2 are banded (1 odd, 2 even), and
				// cell 3 is excluded as the last cell.
				case WelriTec.Documents.ConditionalFormattingCode.OddColumnBanding:
					if (cellIndex != lastCellIndex && cellIndex % 2 == 1 && table.ApplyStyleForBandedColumns)
					{
						oddColumnBand = WelriTec.BookmarkStart.DecryptString("", 8);
					}
					break;
				case WelriTec.Documents.ConditionalFormattingCode.EvenColumnBanding:
					if (cellIndex != 0 && cellIndex != lastCellIndex && cellIndex % 2 == 0 && table.ApplyStyleForBandedColumns)
					{
						evenColumnBand = WelriTec.BookmarkStart.DecryptString("", 8);
					}
					break;
				// Only cell 0 qualifies, and only when ApplyStyleForFirstColumn is set.
				case WelriTec.Documents.ConditionalFormattingCode.FirstColumn:
					if (cellIndex == 0 && table.ApplyStyleForFirstColumn)
					{
						firstColumn = WelriTec.BookmarkStart.DecryptString("", 8);
					}
					break;
				// The cellIndex != 0 test keeps a one-cell row from being marked as its last
				// column.
				case WelriTec.Documents.ConditionalFormattingCode.LastColumn:
					if (cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForLastColumn)
					{
						lastColumn = WelriTec.BookmarkStart.DecryptString("", 8);
					}
					break;
				// A corner kind requires both of its table options. For example, the top-right
				// cell of a 3×4 table (row 0, cell 3) needs both ApplyStyleForHeaderRow and
				// ApplyStyleForLastColumn.
				case WelriTec.Documents.ConditionalFormattingCode.FirstRowLastCell:
					if (rowIndex == 0 && cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForHeaderRow && table.ApplyStyleForLastColumn)
					{
						firstRowLastColumn = WelriTec.BookmarkStart.DecryptString("", 8);
					}
					break;
				case WelriTec.Documents.ConditionalFormattingCode.FirstRowFirstCell:
					if (rowIndex == 0 && cellIndex == 0 && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
					{
						firstRowFirstColumn = WelriTec.BookmarkStart.DecryptString("", 8);
					}
					break;
				// In a 3×4 table, only row 2, cell 3 matches; rows and cells at index 0 are
				// excluded, so a one-row or one-cell table never gets this corner.
				case WelriTec.Documents.ConditionalFormattingCode.LastRowLastCell:
					if (rowIndex != 0 && rowIndex == lastRowIndex && cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForLastRow && table.ApplyStyleForLastColumn)
					{
						lastRowLastColumn = WelriTec.BookmarkStart.DecryptString("", 8);
					}
					break;
				case WelriTec.Documents.ConditionalFormattingCode.LastRowFirstCell:
					if (rowIndex != 0 && rowIndex == lastRowIndex && cellIndex == 0 && table.ApplyStyleForLastRow && table.ApplyStyleForFirstColumn)
					{
						lastRowFirstColumn = WelriTec.BookmarkStart.DecryptString("", 8);
					}
					break;
				}
			}
		}
		finally
		{
			kinds.Dispose();
		}
		string conditions = string.Concat(new string[]
		{
			firstRow, lastRow, firstColumn, lastColumn, oddColumnBand, evenColumnBand,
			oddRowBand, evenRowBand, firstRowLastColumn, firstRowFirstColumn, lastRowLastColumn, lastRowFirstColumn
		});
		// On this empty path the shared isStyleOpen field is set to true before returning, while
		// the path that writes the element leaves it unchanged.
		if (conditions == WelriTec.BookmarkStart.DecryptString("", 8))
		{
			isStyleOpen = true;
			return;
		}
		// The element has the same layout as the row element: the combined conditions value first,
		// then the twelve flags, then the closing call.
		writer.WriteStartElement(WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)]);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], conditions);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], firstRow);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], lastRow);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], firstColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], lastColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], oddColumnBand);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], evenColumnBand);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], oddRowBand);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], evenRowBand);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], firstRowFirstColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], firstRowLastColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], lastRowFirstColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.DecryptString("", 8), WelriTec.BookmarkStart.DecryptString("", 8), tagNames[WelriTec.BookmarkStart.DecryptString("", 8)], lastRowLastColumn);
		writer.WriteEndElement();
	}
}
