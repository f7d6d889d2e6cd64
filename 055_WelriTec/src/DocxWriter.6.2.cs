/*
 * Writes the table parts of a DOCX document through the shared xmlWriter. WriteCellStyle uses the
 * table's conditional style and its ApplyStyleFor flags to decide whether a cell paragraph gets a
 * conditional-format element, and then writes that element's twelve attributes.
 * IsConditionalFormatApplicable is the check that lets it go ahead. WriteRowFormat writes row and
 * table properties and wraps them in an outer element only when a table is passed. It then replays
 * the table's stored nodes and calls itself with a null table for tracked row and table formats.
 * WriteTableTitle writes a title element when a title is set, and every element and attribute name
 * comes from BookmarkStart.b with a fixed key.
 */
#region

using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

#endregion

internal partial class DocxWriter : IDisposable
{
    private void WriteCellStyle(Paragraph paragraph)
    {
        // The paragraph must sit in a TableCell; otherwise cell is null and the next line throws.
        var cell = paragraph.OwnerTextBody as TableCell;
        var style = document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
        // Returns early when the table has no style of that name or its conditional style has no
        // entries; the cast assumes that any style found is a ConditionalStyle.
        if (style == null || (style as ConditionalStyle).ᜄ().Count <= 0)
            return;
        cell.GetCellIndex();
        var rowIndex = cell.OwnerRow.GetRowIndex();
        var table = cell.OwnerRow.OwnerTable;
        // Nothing is written unless a column-based or corner code applies, so a style whose only
        // entries are row codes stops here.
        if (!IsConditionalFormatApplicable(style, rowIndex, table))
            return;
        // All twelve variables start from the same BookmarkStart.b("", 11) result, and each
        // matched case below assigns that same call's result again.
        const int isDefault = 11;
        var firstRow = BookmarkStart.b("", isDefault);
        var lastRow = BookmarkStart.b("", isDefault);
        var firstColumn = BookmarkStart.b("", isDefault);
        var lastColumn = BookmarkStart.b("", isDefault);
        var oddColumnBand = BookmarkStart.b("", isDefault);
        var evenColumnBand = BookmarkStart.b("", isDefault);
        var oddRowBand = BookmarkStart.b("", isDefault);
        var evenRowBand = BookmarkStart.b("", isDefault);
        var firstRowFirstCell = BookmarkStart.b("", isDefault);
        var firstRowLastCell = BookmarkStart.b("", isDefault);
        var lastRowFirstCell = BookmarkStart.b("", isDefault);
        var lastRowLastCell = BookmarkStart.b("", isDefault);

        // Only the four row codes are checked in this loop; any other key leaves its variable at
        // the starting value.
        foreach (var code in (style as ConditionalStyle).ᜄ().Keys)
            if (code == ConditionalFormattingCode.FirstRow)
            {
                if (rowIndex == 0)
                    if (table.ApplyStyleForHeaderRow)
                        firstRow = BookmarkStart.b("", isDefault);
            }
            else if (code == ConditionalFormattingCode.LastRow)
            {
                // The rowIndex != 0 test keeps the only row of a one-row table from also counting
                // as the last row.
                if (rowIndex != 0 && rowIndex == table.Rows.Count - 1)
                    if (table.ApplyStyleForLastRow)
                        lastRow = BookmarkStart.b("", isDefault);
            }
            else if (code == ConditionalFormattingCode.OddRowBanding)
            {
                // In a five-row table with indices 0 to 4, rows 1 and 3 take odd banding, row 2
                // takes even banding and row 4 takes neither because it is last; row 0 is never
                // even-banded.
                if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1)
                    if (table.ApplyStyleForBandedRows)
                        oddRowBand = BookmarkStart.b("", isDefault);
            }
            else if (code == ConditionalFormattingCode.EvenRowBanding)
            {
                if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0)
                    if (table.ApplyStyleForBandedRows)
                        evenRowBand = BookmarkStart.b("", isDefault);
            }

        // value joins all twelve strings in this order and is written as the first attribute.
        var value = firstRow + lastRow + firstColumn + lastColumn + oddColumnBand + evenColumnBand + oddRowBand +
                    evenRowBand + firstRowFirstCell + firstRowLastCell + lastRowFirstCell + lastRowLastCell;
        xmlWriter.WriteStartElement(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), value);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), firstRow);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), lastRow);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), firstColumn);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), lastColumn);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), oddColumnBand);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), evenColumnBand);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), oddRowBand);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), evenRowBand);
        // Attributes are written in this order, with the LastCell variant before the FirstCell one
        // for both corner pairs.
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), firstRowLastCell);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), firstRowFirstCell);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), lastRowLastCell);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", isDefault), BookmarkStart.b("", isDefault),
            BookmarkStart.b("", isDefault), lastRowFirstCell);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Returns true as soon as any column code is present together with its table flag. Otherwise
    /// it checks the two first-column corner cells: row 0 with FirstRowFirstCell needs both the
    /// header-row and first-column flags.
    /// </summary>
    private bool IsConditionalFormatApplicable(IStyle style, int index, Table table)
    {
        if ((style as ConditionalStyle).ᜄ().ContainsKey(ConditionalFormattingCode.FirstColumn))
            if (table.ApplyStyleForFirstColumn)
                return true;
        if ((style as ConditionalStyle).ᜄ().ContainsKey(ConditionalFormattingCode.LastColumn))
            if (table.ApplyStyleForLastColumn)
                return true;
        if ((style as ConditionalStyle).ᜄ().ContainsKey(ConditionalFormattingCode.OddColumnBanding))
            if (table.ApplyStyleForBandedColumns)
                return true;
        if ((style as ConditionalStyle).ᜄ().ContainsKey(ConditionalFormattingCode.EvenColumnBanding))
            if (table.ApplyStyleForBandedColumns)
                return true;
        if (index == 0 && (style as ConditionalStyle).ᜄ().ContainsKey(ConditionalFormattingCode.FirstRowFirstCell))
            if (table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
                return true;
        // Past this point only the last row of a table with at least two rows can qualify; in a
        // five-row table only index 4 goes on, and it still needs LastRowFirstCell plus the
        // last-row and first-column flags.
        if (index == 0 || index != table.Rows.Count - 1)
            return false;
        if (!(style as ConditionalStyle).ᜄ().ContainsKey(ConditionalFormattingCode.LastRowFirstCell))
            return false;
        return table.ApplyStyleForLastRow && table.ApplyStyleForFirstColumn;
    }

    private void WriteRowFormat(RowFormat format, Table table)
    {
        const int stringKey = 3;
        // Only with a table is the outer element opened here and closed by the final
        // WriteEndElement. The recursive calls pass null, so they write only the row-level
        // properties inside the author element.
        if (table != null)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
            WriteRowStyle(format);
            WriteTableStyleOptions(table);
            WriteTableTitle(table);
            WriteTableDescription(table);
            // Positioning is written only when the row format wraps text around the table.
            if (format.WrapTextAround)
                WriteTablePositioning(format.Positioning);
            WriteTable(table);
            WriteRowFormat(format);
        }

        WriteCellSpacing(format);
        WriteRowIndent(format);
        // Borders are skipped when they are default, unless NoBorder is set.
        if (!format.Borders.IsDefault || format.Borders.NoBorder)
            WriteBorders(format);
        WriteShading(format);
        WriteTableLayout(format, table);
        WriteRowPaddings(format);

        // NodeArray entries are written straight to the writer with WriteTo. The else branch
        // copies NodeArray2010 entries through an XmlReader, and passing true also copies default
        // attributes.
        if (table != null && table.DocxTableFormat.NodeArray.Count > 0)
        {
            var index = 0;
            var count = table.DocxTableFormat.NodeArray.Count;
            while (index < count)
            {
                table.DocxTableFormat.NodeArray[index].WriteTo(xmlWriter);
                index++;
            }
        }
        else if (table != null && table.DocxTableFormat.NodeArray2010.Count > 0)
        {
            var index = 0;
            var count = table.DocxTableFormat.NodeArray2010.Count;
            while (index < count)
            {
                var reader = CreateXmlReader(table.DocxTableFormat.NodeArray2010[index]);
                xmlWriter.WriteNode(reader, true);
                index++;
            }
        }

        if (table != null && table.DocxTableFormat.NodeArray2010.Count > 0)
        {
            var index = 0;
            var count = table.DocxTableFormat.NodeArray2010.Count;
            while (index < count)
            {
                var reader = CreateXmlReader(table.DocxTableFormat.NodeArray2010[index]);
                xmlWriter.WriteNode(reader, true);
                index++;
            }
        }

        WriteXmlProperties(format);
        // A non-null su on the owner row adds an author element holding the tracked row format,
        // which a recursive call writes with a null table so no outer element is opened.
        if (format.OwnerRow != null && format.OwnerRow.su != null)
        {
            WriteAuthorElement(BookmarkStart.b("", stringKey));
            WriteRowFormat(format.OwnerRow.TrackRowFormat, null);
            xmlWriter.WriteEndElement();
        }

        // insideTrackedChange is set around the recursive call so the nested call skips this block
        // and cannot recurse again. It is cleared afterwards so the next row format is checked
        // normally.
        if (format.OwnerBase is Table && (format.OwnerBase as Table).agt != null && !insideTrackedChange)
        {
            insideTrackedChange = true;
            WriteAuthorElement(BookmarkStart.b("", stringKey));
            WriteRowFormat((format.OwnerBase as Table).TrackTblFormat.Format, null);
            xmlWriter.WriteEndElement();
            insideTrackedChange = false;
        }

        WriteRowElement(format);
        if (table != null)
            xmlWriter.WriteEndElement();
    }

    private void WriteTableTitle(Table table)
    {
        const int remover = 16;
        // The break makes the body run at most once, so this works as an if: nothing is written
        // for a null or empty title.
        while (!string.IsNullOrEmpty(table.Title))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", remover), BookmarkStart.b("", remover));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", remover), BookmarkStart.b("", remover),
                BookmarkStart.b("", remover), table.Title);
            xmlWriter.WriteEndElement();
            break;
        }
    }
}
