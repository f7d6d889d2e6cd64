internal partial class DocxWriter : System.IDisposable
{
    private void WriteConditionalStyles(WelriTec.Documents.Paragraph paragraph)
    {
        // Every element name, attribute name and flag value in this method comes from
        // BookmarkStart.b with this key, so the key must stay the same for all of those lookups.
        int stringKey = 14;
        // The caller must pass a paragraph that belongs to a table cell; otherwise cell is null
        // and the style lookup on the next line fails when it dereferences it.
        WelriTec.TableCell cell = paragraph.OwnerTextBody as WelriTec.TableCell;
        // The style is looked up by the owning table's style name, restricted to table styles; a
        // table with no matching table style writes nothing.
        WelriTec.Interface.IStyle style = document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, WelriTec.Documents.StyleType.TableStyle);
        if (style == null)
        {
            return;
        }
        // The found style is used as a ConditionalFormatSet; a style with no conditional formats
        // at all leaves the paragraph without the element.
        if ((style as ConditionalFormatSet).GetConditionalFormats().Count <= 0)
        {
            return;
        }
        cell.GetCellIndex();
        // The zero-based row index drives every row test below and in IsConditionalFormatApplied.
        int rowIndex = cell.OwnerRow.GetRowIndex();
        WelriTec.Table table = cell.OwnerRow.OwnerTable;
        // Nothing is written unless a column-based format or a corner format matches this row, so
        // a cell that only matches a row-based format gets no element.
        if (!IsConditionalFormatApplied(style, rowIndex, table))
        {
            return;
        }

        // All twelve flags start from the same lookup value; the loop below reassigns only the
        // four row-based ones, and the rest keep this starting value.
        string firstRow = WelriTec.BookmarkStart.b("", stringKey);
        string lastRow = WelriTec.BookmarkStart.b("", stringKey);
        string firstColumn = WelriTec.BookmarkStart.b("", stringKey);
        string lastColumn = WelriTec.BookmarkStart.b("", stringKey);
        string oddVerticalBand = WelriTec.BookmarkStart.b("", stringKey);
        string evenVerticalBand = WelriTec.BookmarkStart.b("", stringKey);
        string oddHorizontalBand = WelriTec.BookmarkStart.b("", stringKey);
        string evenHorizontalBand = WelriTec.BookmarkStart.b("", stringKey);
        string firstRowFirstColumn = WelriTec.BookmarkStart.b("", stringKey);
        string firstRowLastColumn = WelriTec.BookmarkStart.b("", stringKey);
        string lastRowFirstColumn = WelriTec.BookmarkStart.b("", stringKey);
        string lastRowLastColumn = WelriTec.BookmarkStart.b("", stringKey);

        // Only the codes the style defines are visited, so a row-based flag changes only when the
        // style has that code and the table enables it.
        foreach (WelriTec.Documents.ConditionalFormattingCode code in (style as ConditionalFormatSet).GetConditionalFormats().Keys)
        {
            switch (code)
            {
            case WelriTec.Documents.ConditionalFormattingCode.FirstRow:
                // Only row 0 takes the header format, and only when the table enables header-row
                // styling.
                if (rowIndex == 0 && table.ApplyStyleForHeaderRow)
                {
                    firstRow = WelriTec.BookmarkStart.b("", stringKey);
                }
                break;
            case WelriTec.Documents.ConditionalFormattingCode.LastRow:
                // The rowIndex != 0 test keeps a one-row table from counting its only row as both
                // first and last.
                if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && table.ApplyStyleForLastRow)
                {
                    lastRow = WelriTec.BookmarkStart.b("", stringKey);
                }
                break;
            case WelriTec.Documents.ConditionalFormattingCode.OddRowBanding:
                // Banding uses the zero-based index, so rows 1, 3, 5 are odd; for example, in a
                // five-row table rows 1 and 3 match, and row 4 is skipped because it is the last
                // row, even when last-row styling is off.
                if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows)
                {
                    oddHorizontalBand = WelriTec.BookmarkStart.b("", stringKey);
                }
                break;
            case WelriTec.Documents.ConditionalFormattingCode.EvenRowBanding:
                // Row 0 and the last row are excluded, so in a five-row table only row 2 gets the
                // even band.
                if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows)
                {
                    evenHorizontalBand = WelriTec.BookmarkStart.b("", stringKey);
                }
                break;
            }
        }

        // The mask concatenates the twelve flags in this array's order, so reordering the array
        // changes the written mask value.
        string[] values = new string[] { firstRow, lastRow, firstColumn, lastColumn, oddVerticalBand, evenVerticalBand, oddHorizontalBand, evenHorizontalBand, firstRowLastColumn, firstRowFirstColumn, lastRowLastColumn, lastRowFirstColumn };
        string mask = string.Concat(values);
        // One element carries the combined mask followed by each flag as its own attribute, and
        // the single WriteEndElement below closes it.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), mask);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), firstRow);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), lastRow);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), firstColumn);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), lastColumn);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), oddVerticalBand);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), evenVerticalBand);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), oddHorizontalBand);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), evenHorizontalBand);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), firstRowFirstColumn);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), firstRowLastColumn);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), lastRowFirstColumn);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), lastRowLastColumn);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Returns true when the style defines a column-based format the table enables, or a first-row
    /// or last-row corner format that applies to this row; row-based formats alone never make it
    /// true.
    /// </summary>
    private bool IsConditionalFormatApplied(WelriTec.Interface.IStyle style, int rowIndex, WelriTec.Table table)
    {
        // Column formats are tested without looking at the row, so any row qualifies once one is
        // present and enabled.
        if ((style as ConditionalFormatSet).GetConditionalFormats().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.FirstColumn) && table.ApplyStyleForFirstColumn)
        {
            return true;
        }
        if ((style as ConditionalFormatSet).GetConditionalFormats().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.LastColumn) && table.ApplyStyleForLastColumn)
        {
            return true;
        }
        if ((style as ConditionalFormatSet).GetConditionalFormats().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.OddColumnBanding) && table.ApplyStyleForBandedColumns)
        {
            return true;
        }
        if ((style as ConditionalFormatSet).GetConditionalFormats().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.EvenColumnBanding) && table.ApplyStyleForBandedColumns)
        {
            return true;
        }
        // The header corner needs row 0, the code in the style, and both header-row and
        // first-column styling enabled.
        if (rowIndex == 0 && (style as ConditionalFormatSet).GetConditionalFormats().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.FirstRowFirstCell) && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
        {
            return true;
        }
        // Row 0 returns here, so in a one-row table the last-row corner is never checked.
        if (rowIndex == 0)
        {
            return false;
        }
        // With five rows, only rowIndex 4 goes on to the last-row corner test; rows 1 to 3 return
        // false here.
        if (rowIndex != table.Rows.Count - 1)
        {
            return false;
        }
        if (!(style as ConditionalFormatSet).GetConditionalFormats().ContainsKey(WelriTec.Documents.ConditionalFormattingCode.LastRowFirstCell))
        {
            return false;
        }
        if (!table.ApplyStyleForLastRow)
        {
            return false;
        }
        return table.ApplyStyleForFirstColumn;
    }

    /// <summary>
    /// When table is non-null, the output is wrapped in an outer element and includes the
    /// table-level parts; the revision calls below pass null, so their nested output skips that
    /// wrapper and those parts.
    /// </summary>
    private void WriteRowFormat(WelriTec.Formatting.RowFormat rowFormat, WelriTec.Table table)
    {
        int stringKey = 4;
        if (table != null)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            WriteRowStyle(rowFormat);
            WriteTableLook(table);
            WriteTableTitle(table);
            WriteTableDescription(table);
            if (rowFormat.WrapTextAround)
            {
                // Positioning is written only for row formats marked to wrap text around.
                WriteTablePositioning(rowFormat.Positioning);
            }
            if (table != null)
            {
                WriteTableWidth(table);
            }
            // This single-argument call resolves to a different overload, not back into this
            // method.
            WriteRowFormat(rowFormat);
        }
        WriteCellSpacing(rowFormat);
        WriteRowIndent(rowFormat);
        // NoBorder is tested separately so that an explicit no-border setting is still written
        // when the borders otherwise count as default.
        if (!rowFormat.Borders.IsDefault || rowFormat.Borders.NoBorder)
        {
            WriteBorders(rowFormat);
        }
        WriteShading(rowFormat);
        WriteTableLayout(rowFormat, table);
        WriteRowPaddings(rowFormat);
        // Stored table-format nodes are written back as they are, after the generated properties.
        if (table != null && table.DocxTableFormat.NodeArray.Count > 0)
        {
            for (int i = 0; i < table.DocxTableFormat.NodeArray.Count; i++)
            {
                table.DocxTableFormat.NodeArray[i].WriteTo(xmlWriter);
            }
        }
        else if (table != null && table.DocxTableFormat.NodeArray2010.Count > 0)
        {
            for (int i = 0; i < table.DocxTableFormat.NodeArray2010.Count; i++)
            {
                System.Xml.XmlReader reader = CreateReader(table.DocxTableFormat.NodeArray2010[i]);
                xmlWriter.WriteNode(reader, true);
            }
        }
        if (table != null && table.DocxTableFormat.NodeArray2010.Count > 0)
        {
            for (int i = 0; i < table.DocxTableFormat.NodeArray2010.Count; i++)
            {
                System.Xml.XmlReader reader = CreateReader(table.DocxTableFormat.NodeArray2010[i]);
                xmlWriter.WriteNode(reader, true);
            }
        }
        WriteXmlProperties(rowFormat);
        // The earlier row format stored for a tracked change is written inside an author-stamped
        // element, and the WriteEndElement after the nested call pairs with that element.
        if (rowFormat.OwnerRow != null && rowFormat.OwnerRow.trackRowFormat != null)
        {
            WriteElementWithAuthor(WelriTec.BookmarkStart.b("", stringKey));
            WriteRowFormat(rowFormat.OwnerRow.TrackRowFormat, null);
            xmlWriter.WriteEndElement();
        }
        // The isWritingTrackFormat flag stops the nested call from entering this branch again
        // while a table's tracked format is being written.
        if (rowFormat.OwnerBase != null && rowFormat.OwnerBase is WelriTec.Table && (rowFormat.OwnerBase as WelriTec.Table).trackTableFormat != null && !isWritingTrackFormat)
        {
            isWritingTrackFormat = true;
            WriteElementWithAuthor(WelriTec.BookmarkStart.b("", stringKey));
            WriteRowFormat((rowFormat.OwnerBase as WelriTec.Table).TrackTblFormat.Format, null);
            xmlWriter.WriteEndElement();
            isWritingTrackFormat = false;
        }
        // The row revision is written after both tracked-format blocks and before the outer
        // element closes.
        WriteRowRevision(rowFormat);
        if (table != null)
        {
            // This closes the element opened at the top, so it must stay under the same table !=
            // null condition.
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteTableTitle(WelriTec.Table table)
    {
        int stringKey = 7;
        // A null or empty title writes nothing; otherwise one element with a single attribute
        // holds the title text.
        if (string.IsNullOrEmpty(table.Title))
        {
            return;
        }
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), table.Title);
        xmlWriter.WriteEndElement();
    }
}
