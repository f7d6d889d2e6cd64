/*
 * Writes the table-related XML for the document: the conditional table-style flags of the cell
 * that holds a paragraph, the row and table properties, table title and description, revision
 * marks and row cell paddings. WriteRowFormat drives most of it: given a table, it opens an
 * enclosing element, writes the table-level parts, then the row-level parts and stored extra
 * nodes, then optional format-revision copies by calling itself, and finally the revision marks
 * before closing. The methods share the writer, the namespace map and two flags, ignoreTableStyle
 * and isStyled, that limit that self-call. Each StartElementInNamespace must be matched by one
 * EndElement, so the order of the writes matters.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Writes the conditional table-style flags of the cell that holds the paragraph.
	/// </summary>
	private void WriteCellStyle(Paragraph paragraph)
	{
		int seed = 17;
		// Callers must pass a paragraph whose owner body is a table cell, because the style is
		// looked up by the name stored on that cell's table.
		TableCell cell = paragraph.OwnerTextBody as TableCell;
		IStyle style = document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
		// With no table style, or a style with no conditional entries, nothing is written.
		if (style == null)
			return;
		if ((style as TableStyleDefinition).Entries().Count <= 0)
			return;

		cell.GetCellIndex();
		int rowIndex = cell.OwnerRow.GetRowIndex();
		Table table = cell.OwnerRow.OwnerTable;
		// Row flags are written only if a column or corner condition applies, so a table that uses
		// only row banding gets no element here.
		if (!HasConditionalFormat(style, rowIndex, table))
			return;

		// All twelve flags start from the same default; only the four row flags can change in the
		// loop below, and the column and corner flags keep the default.
		string firstRow = BookmarkStart.b("", seed);
		string lastRow = BookmarkStart.b("", seed);
		string firstColumn = BookmarkStart.b("", seed);
		string lastColumn = BookmarkStart.b("", seed);
		string oddColumnBand = BookmarkStart.b("", seed);
		string evenColumnBand = BookmarkStart.b("", seed);
		string oddRowBand = BookmarkStart.b("", seed);
		string evenRowBand = BookmarkStart.b("", seed);
		string firstRowFirstColumn = BookmarkStart.b("", seed);
		string firstRowLastColumn = BookmarkStart.b("", seed);
		string lastRowFirstColumn = BookmarkStart.b("", seed);
		string lastRowLastColumn = BookmarkStart.b("", seed);

		// Example for a five-row table (indices 0 to 4) with banded rows on: rows 1 and 3 get the
		// odd band and row 2 the even band. Row 0 and row 4 get neither, because the first and
		// last rows are excluded from banding.
		foreach (BorderStyle3 key in (style as TableStyleDefinition).Entries().Keys)
		{
			switch (key)
			{
				case BorderStyle3.OddRowBand:
					if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows)
						oddRowBand = BookmarkStart.b("", seed);
					break;
				case BorderStyle3.EvenRowBand:
					if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows)
						evenRowBand = BookmarkStart.b("", seed);
					break;
				case BorderStyle3.FirstRow:
					if (rowIndex == 0 && table.ApplyStyleForHeaderRow)
						firstRow = BookmarkStart.b("", seed);
					break;
				case BorderStyle3.LastRow:
					// A one-row table counts only as a first row, because rowIndex 0 is excluded
					// here.
					if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && table.ApplyStyleForLastRow)
						lastRow = BookmarkStart.b("", seed);
					break;
			}
		}

		// The corner flags are joined last column first, unlike the order of the separate
		// attributes below, so keep both orders as they are when editing.
		string value = string.Concat(new string[]
		{
			firstRow,
			lastRow,
			firstColumn,
			lastColumn,
			oddColumnBand,
			evenColumnBand,
			oddRowBand,
			evenRowBand,
			firstRowLastColumn,
			firstRowFirstColumn,
			lastRowLastColumn,
			lastRowFirstColumn
		});

		// One element carries the combined value and then one attribute for each of the twelve
		// flags.
		writer.StartElementInNamespace(BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)]);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], value);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], firstRow);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], lastRow);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], firstColumn);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], lastColumn);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], oddColumnBand);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], evenColumnBand);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], oddRowBand);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], evenRowBand);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], firstRowFirstColumn);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], firstRowLastColumn);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], lastRowFirstColumn);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], lastRowLastColumn);
		writer.EndElement();
	}

	/// <summary>
	/// Checks whether the table style holds a conditional format that applies to the given row.
	/// </summary>
	private bool HasConditionalFormat(IStyle style, int rowIndex, Table table)
	{
		// Column conditions are checked first and hold for any row; the corner conditions also
		// depend on where the row is.
		Dictionary<BorderStyle3, TableStyleImpl> entries = (style as TableStyleDefinition).Entries();
		if (entries.ContainsKey(BorderStyle3.FirstColumn) && table.ApplyStyleForFirstColumn)
			return true;
		if (entries.ContainsKey(BorderStyle3.LastColumn) && table.ApplyStyleForLastColumn)
			return true;
		if (entries.ContainsKey(BorderStyle3.OddColumnBand) && table.ApplyStyleForBandedColumns)
			return true;
		if (entries.ContainsKey(BorderStyle3.EvenColumnBand) && table.ApplyStyleForBandedColumns)
			return true;
		// The top-left corner counts only for row 0, and only when both the header row and first
		// column options are on.
		if (rowIndex == 0 && entries.ContainsKey(BorderStyle3.TopLeftCell) && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
			return true;
		// From here on only the last row of a table with two or more rows can qualify. For
		// example, in a three-row table, row 2 goes on while row 1 returns false.
		if (rowIndex == 0 || rowIndex != table.Rows.Count - 1)
			return false;
		if (!entries.ContainsKey(BorderStyle3.BottomLeftCell) || !table.ApplyStyleForLastRow)
			return false;
		return table.ApplyStyleForFirstColumn;
	}

	/// <summary>
	/// Writes the row properties and, when a table is given, the table properties around them.
	/// </summary>
	private void WriteRowFormat(RowFormat format, Table table)
	{
		int seed = 18;
		// A null table means only the row properties are written, with no enclosing element. The
		// revision copy at the row level uses this.
		if (table != null)
		{
			writer.StartElementInNamespace(BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)]);
			WriteRowFormat(format);
			WriteTableOptions(table);
			WriteTableTitle(table);
			WriteTableDescription(table);
			// Positioning is written only when text wraps around the table.
			if (format.WrapTextAround)
				WriteTablePositioning(format.Positioning);
			WriteRowAlignment(format);
		}

		WriteWidth(format.PreferredWidth);
		WriteCellSpacing(format);
		WriteRowIndent(format);
		// Borders are written when they differ from the default, or when no border is set on
		// purpose, so that an explicit no-border setting is kept.
		if (!format.Borders.IsDefault || format.Borders.NoBorder)
			WriteRowBorders(format);
		WriteRowShading(format);
		WriteRowLayout(format, table);
		WriteRowPaddings(format);

		// The stored nodes are copied straight to the underlying writer in their stored order.
		if (table != null && table.DocxTableFormat.NodeArray.Count > 0)
		{
			int count = table.DocxTableFormat.NodeArray.Count;
			for (int i = 0; i < count; i++)
				table.DocxTableFormat.NodeArray[i].WriteTo(writer.Writer);
		}

		// Each stored node of the second list is handed to ResolveHeaderKey.
		if (table != null && table.DocxTableFormat.NodeArray2010.Count > 0)
		{
			int count = table.DocxTableFormat.NodeArray2010.Count;
			for (int i = 0; i < count; i++)
				ResolveHeaderKey(table.DocxTableFormat.NodeArray2010[i]);
		}

		if (table != null && table.DocxTableFormat.NodeArray2010.Count > 0)
		{
			int count = table.DocxTableFormat.NodeArray2010.Count;
			for (int i = 0; i < count; i++)
				ResolveHeaderKey(table.DocxTableFormat.NodeArray2010[i]);
		}

		WriteXmlProperties(format);

		// Setting ignoreTableStyle before the self-call stops the nested call from entering this
		// block again, so the revision copy goes only one level deep. The flag is cleared
		// afterwards so the next row can write its own copy.
		if (format.OwnerRow != null && format.IsChangedFormat && format.HasFormatRevision && !ignoreTableStyle)
		{
			ignoreTableStyle = true;
			WriteRevision(BookmarkStart.b("", seed), format.FormatRevision);
			WriteRowFormat(format.FormatRevision.abvj() as RowFormat, null);
			writer.EndElement();
			ignoreTableStyle = false;
		}

		// This is the table-level counterpart, guarded by isStyled. It passes the table, so the
		// nested call writes the table wrapper and table-level parts as well.
		if (format.OwnerBase is Table && format.IsChangedFormat && format.HasFormatRevision && !isStyled)
		{
			isStyled = true;
			WriteRevision(BookmarkStart.b("", seed), format.FormatRevision);
			WriteRowFormat(format.FormatRevision.abvj() as RowFormat, table);
			writer.EndElement();
			isStyled = false;
		}

		// Revision marks go last inside the element opened at the start, and then that element is
		// closed.
		if (table != null)
		{
			WriteRowRevision(format);
			writer.EndElement();
		}
	}

	/// <summary>
	/// Writes the title of the table, if it has one.
	/// </summary>
	private void WriteTableTitle(Table table)
	{
		int seed = 19;
		// A null or empty title writes nothing.
		if (string.IsNullOrEmpty(table.Title))
			return;
		writer.StartElementInNamespace(BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)]);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], table.Title);
		writer.EndElement();
	}

	/// <summary>
	/// Writes the description of the table, if it has one.
	/// </summary>
	private void WriteTableDescription(Table table)
	{
		int seed = 17;
		// A null or empty description writes nothing.
		if (string.IsNullOrEmpty(table.TableDescription))
			return;
		writer.StartElementInNamespace(BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)]);
		writer.WriteFullAttribute(BookmarkStart.b("", seed), BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)], table.TableDescription);
		writer.EndElement();
	}

	/// <summary>
	/// Writes the insert and delete revision marks of the table and the row.
	/// </summary>
	private void WriteRowRevision(RowFormat format)
	{
		int seed = 5;
		// At the table level, delete takes precedence over insert, so at most one mark is written
		// for the table.
		if (format.OwnerRow != null && format.OwnerRow.OwnerTable != null)
		{
			Table table = format.OwnerRow.OwnerTable;
			if (table.IsDeleteRevision)
			{
				WriteRevisionTag(BookmarkStart.b("", seed));
				writer.EndElement();
			}
			else if (table.IsInsertRevision)
			{
				WriteRevisionTag(BookmarkStart.b("", seed));
				writer.EndElement();
			}
		}

		// At the row level, delete also wins and returns at once. A row can therefore add one more
		// mark, for two in all.
		if (format.OwnerBase is TableRow)
		{
			if (format.IsDeleteRevision)
			{
				WriteRevisionTag(BookmarkStart.b("", seed));
				writer.EndElement();
				return;
			}
			if (format.IsInsertRevision)
			{
				WriteRevisionTag(BookmarkStart.b("", seed));
				writer.EndElement();
			}
		}
	}

	/// <summary>
	/// Writes the cell paddings of the row.
	/// </summary>
	private void WriteRowPaddings(RowFormat format)
	{
		int seed = 4;
		// Paddings are written when they differ from the default, or when HasValue(3) reports a
		// stored value, so that explicitly set default paddings are still written.
		if (!format.Paddings.IsDefault || format.HasValue(3))
		{
			writer.StartElementInNamespace(BookmarkStart.b("", seed), namespaceMap[BookmarkStart.b("", seed)]);
			WritePaddings(format.Paddings);
			writer.EndElement();
		}
	}
}
