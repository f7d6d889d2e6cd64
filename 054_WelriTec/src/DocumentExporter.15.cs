/*
 * Exports table formatting: for a paragraph in a table cell it writes which conditional parts of
 * the table's style apply, and for a row it writes the row properties, optionally with table-level
 * settings, title and description, followed by revision data. WriteCellStyle first asks
 * ShouldApplyConditionalStyle whether any column or corner condition is active, then sets the
 * row-based flags from the row's position and the table's Apply options. WriteRowFormat calls
 * itself to write the earlier formatting held in a format revision, and uses the shared
 * isRevisionPass and isListItem fields so that a nested pass does not start another pass of the
 * same kind. Every block goes through the shared writer with values taken from namespaceMap.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentExporter : IDisposable {
	// Writes the conditional formatting flags of the table style that apply to the paragraph's cell.
	private void WriteCellStyle(Paragraph paragraph) {
		int key = 17;
		// The paragraph must sit in a table cell and the named style must be a ConditionalStyle;
		// otherwise a cast yields null and the next member access throws.
		TableCell cell = paragraph.OwnerTextBody as TableCell;
		IStyle style = document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
		if (style == null) {
			return;
		}
		// A style with no conditional entries has nothing to flag, so nothing is written.
		if ((style as ConditionalStyle).ᜄ().Count <= 0) {
			return;
		}
		cell.GetCellIndex();
		int rowIndex = cell.OwnerRow.GetRowIndex();
		Table table = cell.OwnerRow.OwnerTable;
		// The flags are written only when a column or corner condition is active for this table,
		// so a style with only row conditions writes nothing.
		if (!ShouldApplyConditionalStyle(style, rowIndex, table)) {
			return;
		}

		// Each of the twelve flags starts with a default value, and only the four row conditions
		// in the loop can replace one; the column and corner flags keep their defaults.
		string firstRow = BookmarkStart.b("", key);
		string lastRow = BookmarkStart.b("", key);
		string firstColumn = BookmarkStart.b("", key);
		string lastColumn = BookmarkStart.b("", key);
		string oddColumnBand = BookmarkStart.b("", key);
		string evenColumnBand = BookmarkStart.b("", key);
		string oddRowBand = BookmarkStart.b("", key);
		string evenRowBand = BookmarkStart.b("", key);
		string firstRowLastCell = BookmarkStart.b("", key);
		string firstRowFirstCell = BookmarkStart.b("", key);
		string lastRowLastCell = BookmarkStart.b("", key);
		string lastRowFirstCell = BookmarkStart.b("", key);

		foreach (ConditionalFormattingCode code in (style as ConditionalStyle).ᜄ().Keys) {
			switch (code) {
			case ConditionalFormattingCode.OddRowBanding:
				// Odd banding takes odd indexes except the last row: in a five-row table rows 1
				// and 3 qualify, but row 4 does not.
				if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows) {
					oddRowBand = BookmarkStart.b("", key);
				}
				break;
			case ConditionalFormattingCode.EvenRowBanding:
				// Even banding also skips the first row: in a five-row table only row 2 qualifies,
				// because rows 0 and 4 are excluded.
				if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows) {
					evenRowBand = BookmarkStart.b("", key);
				}
				break;
			case ConditionalFormattingCode.FirstRow:
				if (rowIndex == 0 && table.ApplyStyleForHeaderRow) {
					firstRow = BookmarkStart.b("", key);
				}
				break;
			case ConditionalFormattingCode.LastRow:
				// A one-row table counts only as a first row, because index 0 is excluded here.
				if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && table.ApplyStyleForLastRow) {
					lastRow = BookmarkStart.b("", key);
				}
				break;
			}
		}

		// The combined value joins the twelve flags in this fixed order, so reordering the array
		// changes the written string.
		string[] parts = new string[12];
		parts[0] = firstRow;
		parts[1] = lastRow;
		parts[2] = firstColumn;
		parts[3] = lastColumn;
		parts[4] = oddColumnBand;
		parts[5] = evenColumnBand;
		parts[6] = oddRowBand;
		parts[7] = evenRowBand;
		parts[8] = firstRowFirstCell;
		parts[9] = firstRowLastCell;
		parts[10] = lastRowFirstCell;
		parts[11] = lastRowLastCell;
		string flags = string.Concat(parts);

		// The combined value is written first, then each flag on its own, and writer.ᜁ() is called
		// once at the end.
		writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], flags);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], firstRow);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], lastRow);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], firstColumn);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], lastColumn);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], oddColumnBand);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], evenColumnBand);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], oddRowBand);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], evenRowBand);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], firstRowLastCell);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], firstRowFirstCell);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], lastRowLastCell);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], lastRowFirstCell);
		writer.ᜁ();
	}

	// Tells whether the column and corner conditions of the table style apply to the given row.
	private bool ShouldApplyConditionalStyle(IStyle style, int rowIndex, Table table) {
		// Returns true at the first active column condition, checked before any row position;
		// corner conditions are checked only for the first and last rows.
		Dictionary<ConditionalFormattingCode, ConditionalFormatting> formats = (style as ConditionalStyle).ᜄ();
		if (formats.ContainsKey(ConditionalFormattingCode.FirstColumn) && table.ApplyStyleForFirstColumn) {
			return true;
		}
		if (formats.ContainsKey(ConditionalFormattingCode.LastColumn) && table.ApplyStyleForLastColumn) {
			return true;
		}
		if (formats.ContainsKey(ConditionalFormattingCode.OddColumnBanding) && table.ApplyStyleForBandedColumns) {
			return true;
		}
		if (formats.ContainsKey(ConditionalFormattingCode.EvenColumnBanding) && table.ApplyStyleForBandedColumns) {
			return true;
		}
		// Row 0 qualifies only through the first-row first-cell corner, with both the header-row
		// and first-column options on.
		if (rowIndex == 0
			&& formats.ContainsKey(ConditionalFormattingCode.FirstRowFirstCell)
			&& table.ApplyStyleForHeaderRow
			&& table.ApplyStyleForFirstColumn) {
			return true;
		}
		if (rowIndex == 0) {
			return false;
		}
		// From here only the last row can qualify: in a five-row table with no column conditions,
		// row 2 returns false here, while row 4 returns true if the style has LastRowFirstCell and
		// both the last-row and first-column options are on.
		if (rowIndex != table.Rows.Count - 1) {
			return false;
		}
		if (!formats.ContainsKey(ConditionalFormattingCode.LastRowFirstCell)) {
			return false;
		}
		if (!table.ApplyStyleForLastRow) {
			return false;
		}
		return table.ApplyStyleForFirstColumn;
	}

	// Writes the row properties, including table level settings when a table is given.
	private void WriteRowFormat(RowFormat format, Table table) {
		int key = 3;
		// Table-level settings are written only when a table is given; the row revision pass
		// passes null, so it writes row settings alone.
		if (table != null) {
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			WriteRowFormat(format);
			WriteTableStyleOptions(table);
			WriteTableTitle(table);
			WriteTableDescription(table);
			// Positioning is written only for tables that wrap text around them.
			if (format.WrapTextAround) {
				WriteTablePositioning(format.Positioning);
			}
			WriteRowAlignment(format);
		}
		WritePreferredWidth(format.PreferredWidth);
		WriteCellSpacing(format);
		WriteRowIndent(format);
		// Borders are written when they differ from the default, and also when NoBorder is set on
		// default borders.
		if (!format.Borders.IsDefault || format.Borders.NoBorder) {
			WriteRowBorders(format);
		}
		WriteRowBackground(format);
		WriteRowOptions(format, table);
		WriteRowCellMargins(format);

		// Nodes stored in NodeArray are written through the writer in their stored order;
		// otherwise NodeArray2010 entries are passed to NormalizeTag.
		if (table != null && table.DocxTableFormat.NodeArray.Count > 0) {
			for (int i = 0; i < table.DocxTableFormat.NodeArray.Count; i++) {
				table.DocxTableFormat.NodeArray[i].WriteTo(writer.ᜂ());
			}
		} else if (table != null && table.DocxTableFormat.NodeArray2010.Count > 0) {
			for (int i = 0; i < table.DocxTableFormat.NodeArray2010.Count; i++) {
				NormalizeTag(table.DocxTableFormat.NodeArray2010[i]);
			}
		}
		if (table != null && table.DocxTableFormat.NodeArray2010.Count > 0) {
			for (int i = 0; i < table.DocxTableFormat.NodeArray2010.Count; i++) {
				NormalizeTag(table.DocxTableFormat.NodeArray2010[i]);
			}
		}

		WriteXmlProperties((FormatBase)format);

		// The earlier row formatting of a revision is written by calling this method again with no
		// table. Setting isRevisionPass first stops that nested call from starting another
		// revision pass, and clearing it afterwards lets the next row use it.
		if (format.OwnerRow != null && format.IsChangedFormat && format.HasFormatRevision && !isRevisionPass) {
			isRevisionPass = true;
			WriteRevisionInfo(BookmarkStart.b("", key), format.FormatRevision);
			WriteRowFormat(format.FormatRevision.ᜀ() as RowFormat, (Table)null);
			writer.ᜁ();
			isRevisionPass = false;
		}

		// The table-level revision passes the table, so its nested call also writes table
		// settings; isListItem guards this branch in the same way.
		if (format.OwnerBase != null && format.OwnerBase is Table
			&& format.IsChangedFormat && format.HasFormatRevision && !isListItem) {
			isListItem = true;
			WriteRevisionInfo(BookmarkStart.b("", key), format.FormatRevision);
			WriteRowFormat(format.FormatRevision.ᜀ() as RowFormat, table);
			writer.ᜁ();
			isListItem = false;
		}

		// This writer.ᜁ() call pairs with the writer.ᜃ call made at the start, and both depend on
		// the same table check, so the revision marks are written between them.
		if (table != null) {
			WriteRowRevisionMarks(format);
			writer.ᜁ();
		}
	}

	// Writes the table caption when it has one.
	private void WriteTableTitle(Table table) {
		int key = 5;
		// Nothing is written for a null or empty title.
		if (!string.IsNullOrEmpty(table.Title)) {
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], table.Title);
			writer.ᜁ();
		}
	}

	// Writes the table description when it has one.
	private void WriteTableDescription(Table table) {
		int key = 14;
		if (string.IsNullOrEmpty(table.TableDescription)) {
			return;
		}
		writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
		writer.ᜀ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], table.TableDescription);
		writer.ᜁ();
	}

	// Writes insertion and deletion marks of the owning table and of the row itself.
	private void WriteRowRevisionMarks(RowFormat format) {
		int key = 4;
		if (format.OwnerRow != null && format.OwnerRow.OwnerTable != null) {
			Table table = format.OwnerRow.OwnerTable;
			// A table marked both deleted and inserted writes only the deletion mark.
			if (table.IsDeleteRevision) {
				WriteRevisionMarker(BookmarkStart.b("", key));
				writer.ᜁ();
			} else if (table.IsInsertRevision) {
				WriteRevisionMarker(BookmarkStart.b("", key));
				writer.ᜁ();
			}
		}
		// Row-level marks apply only when the format belongs to a TableRow; a deleted row returns
		// before the insert check, so at most one row mark is written.
		if (format.OwnerBase == null || !(format.OwnerBase is TableRow)) {
			return;
		}
		if (format.IsDeleteRevision) {
			WriteRevisionMarker(BookmarkStart.b("", key));
			writer.ᜁ();
			return;
		}
		if (format.IsInsertRevision) {
			WriteRevisionMarker(BookmarkStart.b("", key));
			writer.ᜁ();
		}
	}

	// Writes the default cell margins of the row when they are set.
	private void WriteRowCellMargins(RowFormat format) {
		int key = 6;
		// The block is written when the paddings differ from the default or when HasValue(3)
		// reports true, so default paddings can still be written.
		if (!format.Paddings.IsDefault || format.HasValue(3)) {
			writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			WriteCellPadding(format.Paddings);
			writer.ᜁ();
		}
	}
}
