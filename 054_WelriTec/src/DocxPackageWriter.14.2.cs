/*
 * Writes the table- and row-level XML for a Word package through the shared `writer` and
 * `namespaceMap`. `WriteTableStyle` emits a per-paragraph conditional-formatting element, but only
 * after `ShouldApplyTableStyle` accepts the table's style. `WriteRowFormatAll` writes row and
 * table properties in a fixed child order and calls the title, description, revision and padding
 * helpers. To write a format revision it calls itself recursively, and the `isWritingRevision` and
 * `IncludeTableStyle` flags stop that recursion after one level.
 */
using System;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
	#region Methods
	/// <summary>
	/// The paragraph's `OwnerTextBody` must be a `TableCell`, because `cell` is dereferenced
	/// without a null check. Nothing is written when the table's style name does not resolve or the
	/// style has no conditional entries.
	/// </summary>
	private void WriteTableStyle(Paragraph paragraph)
	{
		TableCell cell = paragraph.OwnerTextBody as TableCell;
		IStyle style = document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
		if (style != null && (style as TableStyle2).GetEntries().Count > 0)
		{
			cell.GetCellIndex();
			int rowIndex = cell.OwnerRow.GetRowIndex();
			Table table = cell.OwnerRow.OwnerTable;
			// This return skips the whole element unless a column or corner condition applies, so
			// a style with only row entries, such as `FirstRow`, writes nothing here.
			if (!ShouldApplyTableStyle(style, rowIndex, table))
				return;
			// All twelve values start from the same default, and the loop replaces some of them
			// when a condition matches. The column and corner values are never reassigned.
			string firstRowId = BookmarkStart.b("", 6);
			string lastRowId = BookmarkStart.b("", 6);
			string firstColId = BookmarkStart.b("", 6);
			string lastColId = BookmarkStart.b("", 6);
			string oddColumnId = BookmarkStart.b("", 6);
			string evenColumnId = BookmarkStart.b("", 6);
			string oddRowId = BookmarkStart.b("", 6);
			string evenRowId = BookmarkStart.b("", 6);
			string nwCellId = BookmarkStart.b("", 6);
			string neCellId = BookmarkStart.b("", 6);
			string swCellId = BookmarkStart.b("", 6);
			string seCellId = BookmarkStart.b("", 6);
			// Only the four row cases are handled. Any other key falls through the switch and
			// leaves every value as it was.
			foreach (BorderStyle5 key in (style as TableStyle2).GetEntries().Keys)
			{
				switch (key)
				{
					case BorderStyle5.OddRowBanding:
						// Example with a 5-row table (indices 0 to 4): odd banding matches rows 1
						// and 3, while row 4 is skipped because it is the last row. Even banding
						// matches only row 2, since rows 0 and 4 are excluded.
						if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows)
							oddRowId = BookmarkStart.b("", 6);
						break;
					case BorderStyle5.EvenRowBanding:
						if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows)
							evenRowId = BookmarkStart.b("", 6);
						break;
					case BorderStyle5.FirstRow:
						if (rowIndex == 0 && table.ApplyStyleForHeaderRow)
							firstRowId = BookmarkStart.b("", 6);
						break;
					case BorderStyle5.LastRow:
						// The `rowIndex != 0` test means a one-row table never gets the last-row
						// value, even when `ApplyStyleForLastRow` is set.
						if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && table.ApplyStyleForLastRow)
							lastRowId = BookmarkStart.b("", 6);
						break;
				}
			}
			// The combined value joins all twelve parts in this order, with `ne` before `nw` and
			// `se` before `sw`. The attributes below follow a different order.
			string wholeStyle = firstRowId + lastRowId + firstColId + lastColId + oddColumnId + evenColumnId + oddRowId + evenRowId + neCellId + nwCellId + seCellId + swCellId;
			writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], wholeStyle);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], firstRowId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], lastRowId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], firstColId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], lastColId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], oddColumnId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], evenColumnId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], oddRowId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], evenRowId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], nwCellId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], neCellId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], swCellId);
			writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], seCellId);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Returns true when the style has a first, last, odd or even column entry and the table
	/// enables that option. It also returns true for a top-left entry on row 0 when the header and
	/// first-column options are both on.
	/// </summary>
	private bool ShouldApplyTableStyle(IStyle style, int rowIndex, Table table)
	{
		if ((style as TableStyle2).GetEntries().ContainsKey(BorderStyle5.FirstColumn) && (table.ApplyStyleForFirstColumn == true))
			return true;
		else if ((style as TableStyle2).GetEntries().ContainsKey(BorderStyle5.LastColumn) && (table.ApplyStyleForLastColumn == true))
			return true;
		else if ((style as TableStyle2).GetEntries().ContainsKey(BorderStyle5.OddColumnBanding) && (table.ApplyStyleForBandedColumns == true))
			return true;
		else if ((style as TableStyle2).GetEntries().ContainsKey(BorderStyle5.EvenColumnBanding) && (table.ApplyStyleForBandedColumns == true))
			return true;
		else if (rowIndex == 0 && (style as TableStyle2).GetEntries().ContainsKey(BorderStyle5.TopLeftCell) && (table.ApplyStyleForHeaderRow == true) && (table.ApplyStyleForFirstColumn == true))
			return true;

		// Past the column checks, only the last row of a table with at least two rows can still
		// qualify, through the bottom-left entry. Example: in a 3-row table, row 2 with a
		// bottom-left entry and `ApplyStyleForLastRow` set returns `ApplyStyleForFirstColumn`.
		if (rowIndex == 0 || rowIndex != table.Rows.Count - 1)
			return false;
		if (!(style as TableStyle2).GetEntries().ContainsKey(BorderStyle5.BottomLeftCell) || (table.ApplyStyleForLastRow == false))
			return false;
		return table.ApplyStyleForFirstColumn;
	}

	/// <summary>
	/// With a non-null `ownerTable`, everything is wrapped in an outer element and the table-level
	/// children are added. With null, only row-level children are written, directly into the
	/// element currently open. The call order fixes the order of the child elements.
	/// </summary>
	private void WriteRowFormatAll(RowFormat rowFormat, Table ownerTable)
	{
		if (ownerTable != null)
		{
			writer.WriteStartElement(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)]);
			WriteRowFormat(rowFormat);
			WriteTableOptions(ownerTable);
			WriteTableTitle(ownerTable);
			WriteTableDescription(ownerTable);
			// Positioning is written only for rows whose text wraps around the table.
			if (rowFormat.WrapTextAround)
				WriteTablePositioning(rowFormat.Positioning);
			WriteRowAlignment(rowFormat);
		}
		WritePreferredWidth(rowFormat.PreferredWidth);
		WriteCellSpacing(rowFormat);
		WriteRowIndent(rowFormat);
		// Borders are written when they differ from the defaults or are explicitly marked as no
		// border, so an explicit empty border survives.
		if (!rowFormat.Borders.IsDefault || rowFormat.Borders.NoBorder)
			WriteRowBorders(rowFormat);
		WriteRowShading(rowFormat);
		WriteRowLayout(rowFormat, ownerTable);
		WriteRowPaddings(rowFormat);
		// Nodes kept on the table's `DocxTableFormat` are written back through the underlying
		// `XmlWriter` after the generated properties.
		if (ownerTable != null && ownerTable.DocxTableFormat.NodeArray.Count > 0)
		{
			int i = 0;
			for (; i < ownerTable.DocxTableFormat.NodeArray.Count; i++)
				ownerTable.DocxTableFormat.NodeArray[i].WriteTo(writer.GetXmlWriter());
		}
		else if (ownerTable != null && ownerTable.DocxTableFormat.NodeArray2010.Count > 0)
		{
			for (int i = 0; i < ownerTable.DocxTableFormat.NodeArray2010.Count; i++)
				WriteExtensionNode(ownerTable.DocxTableFormat.NodeArray2010[i]);
		}
		if (ownerTable != null && ownerTable.DocxTableFormat.NodeArray2010.Count > 0)
		{
			for (int i = 0; i < ownerTable.DocxTableFormat.NodeArray2010.Count; i++)
				WriteExtensionNode(ownerTable.DocxTableFormat.NodeArray2010[i]);
		}
		WriteXmlProps(rowFormat);
		// Setting `isWritingRevision` before recursing stops the nested call for the original
		// format from starting another revision. Passing null writes only row-level children, and
		// one end element follows the nested output.
		if (rowFormat.OwnerRow != null && rowFormat.IsChangedFormat && rowFormat.HasFormatRevision && !isWritingRevision)
		{
			isWritingRevision = true;
			WriteRevisionInfo(BookmarkStart.b("", 10), rowFormat.FormatRevision);
			WriteRowFormatAll(rowFormat.FormatRevision.GetOriginalFormat() as RowFormat, null);
			writer.WriteEndElement();
			isWritingRevision = false;
		}
		// This revision path applies when the format belongs to a `Table`. It passes `ownerTable`,
		// so the nested call writes the full outer element with table children.
		// `IncludeTableStyle` blocks a second level of recursion.
		if (rowFormat.OwnerBase is Table && rowFormat.IsChangedFormat && rowFormat.HasFormatRevision && !IncludeTableStyle)
		{
			IncludeTableStyle = true;
			WriteRevisionInfo(BookmarkStart.b("", 10), rowFormat.FormatRevision);
			WriteRowFormatAll(rowFormat.FormatRevision.GetOriginalFormat() as RowFormat, ownerTable);
			writer.WriteEndElement();
			IncludeTableStyle = false;
		}
		// Row revision markers come last, and the end element closes the outer element opened at
		// the start of this method.
		if (ownerTable != null)
		{
			WriteRowRevision(rowFormat);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The title element is skipped when `Title` is null or empty.
	/// </summary>
	void WriteTableTitle(Table ownerTable)
	{
		if (!string.IsNullOrEmpty(ownerTable.Title))
		{
			writer.WriteStartElement(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
			writer.WriteAttributeString(BookmarkStart.b("", 11), BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], ownerTable.Title);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The description element is skipped when `TableDescription` is null or empty.
	/// </summary>
	void WriteTableDescription(Table ownerTable)
	{
		if (!string.IsNullOrEmpty(ownerTable.TableDescription))
		{
			writer.WriteStartElement(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
			writer.WriteAttributeString(BookmarkStart.b("", 2), BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], ownerTable.TableDescription);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// At table level, a delete marker takes precedence over an insert marker. At row level, delete
	/// returns early so one row never gets both, although a table marker and a row marker can both
	/// be written.
	/// </summary>
	private void WriteRowRevision(RowFormat rowFormat)
	{
		if (rowFormat.OwnerRow != null && rowFormat.OwnerRow.OwnerTable != null)
		{
			Table ownerTable = rowFormat.OwnerRow.OwnerTable;
			if (ownerTable.IsDeleteRevision)
			{
				WriteEmptyRevision(BookmarkStart.b("", 3));
				writer.WriteEndElement();
			}
			else if (ownerTable.IsInsertRevision)
			{
				WriteEmptyRevision(BookmarkStart.b("", 3));
				writer.WriteEndElement();
			}
		}
		if (rowFormat.OwnerBase is TableRow)
		{
			if (rowFormat.IsDeleteRevision)
			{
				WriteEmptyRevision(BookmarkStart.b("", 3));
				writer.WriteEndElement();
				return;
			}
			if (rowFormat.IsInsertRevision)
			{
				WriteEmptyRevision(BookmarkStart.b("", 3));
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// The padding element is written when the paddings are not default or `HasValue(3)` is true,
	/// which keeps explicitly set default paddings.
	/// </summary>
	private void WriteRowPaddings(RowFormat rowFormat)
	{
		if (!rowFormat.Paddings.IsDefault || rowFormat.HasValue(3))
		{
			writer.WriteStartElement(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)]);
			WriteCellPadding(rowFormat.Paddings);

			writer.WriteEndElement();
		}
	}
	#endregion
}
