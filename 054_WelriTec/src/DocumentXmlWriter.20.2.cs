/*
 * Writes a single XML element describing the table-style conditional formatting that applies to a
 * paragraph inside a table cell. WriteTableStyleElement resolves the owning table's style, then
 * asks ShouldApplyColumnStyle whether any column or corner condition is enabled. Only then does it
 * work out row-based flags from the style's vim() keys and the table's ApplyStyleFor switches. It
 * writes them as one combined attribute followed by one attribute per flag. The paragraph's
 * OwnerTextBody is expected to be a TableCell.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlWriter : IDisposable
{
    private void WriteTableStyleElement(Paragraph paragraph)
    {
        // The cast gives null when the paragraph is not inside a table cell, and the next line
        // then dereferences it, so callers must only pass cell paragraphs.
        TableCell cell = paragraph.OwnerTextBody as TableCell;
        IStyle style = this.msg.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
        // Nothing is written when the table's style name resolves to no table style or when its
        // vim() collection is empty.
        if (style == null || (style as CharacterStyle2).vim().Count <= 0)
        {
            return;
        }
        cell.GetCellIndex();
        // Every row condition below is judged from this index; row 0 is treated as the header row.
        int rowIndex = cell.OwnerRow.GetRowIndex();
        Table table = cell.OwnerRow.OwnerTable;
        // The element is skipped entirely unless some column or corner condition holds, so a cell
        // that only matches row conditions still produces no output.
        if (!this.ShouldApplyColumnStyle(style, rowIndex, table))
        {
            return;
        }
        // Each flag starts from a default and is replaced only when its condition matches; flag3
        // to flag6 and flag9 to flag12 are never reassigned in this method.
        string firstRowFlag = ClipboardData.b("", 3);
        string lastRowFlag = ClipboardData.b("", 3);
        string flag3 = ClipboardData.b("", 3);
        string flag4 = ClipboardData.b("", 3);
        string flag5 = ClipboardData.b("", 3);
        string flag6 = ClipboardData.b("", 3);
        string oddRowBandFlag = ClipboardData.b("", 3);
        string evenRowBandFlag = ClipboardData.b("", 3);
        string flag10 = ClipboardData.b("", 3);
        string flag9 = ClipboardData.b("", 3);
        string flag12 = ClipboardData.b("", 3);
        string flag11 = ClipboardData.b("", 3);
        // Only the four row codes change a flag; every other key falls through the switch
        // untouched.
        foreach (ConditionalFormattingCode code in (style as CharacterStyle2).vim().Keys)
        {
            switch (code)
            {
                case ConditionalFormattingCode.FirstRow:
                    if (rowIndex == 0 && table.ApplyStyleForHeaderRow)
                    {
                        firstRowFlag = ClipboardData.b("", 3);
                    }
                    break;
                case ConditionalFormattingCode.LastRow:
                    // The rowIndex != 0 test keeps the only row of a one-row table, where 0 equals
                    // Count - 1, from also counting as the last row.
                    if (rowIndex != 0 && rowIndex == table.Rows.Count - 1 && table.ApplyStyleForLastRow)
                    {
                        lastRowFlag = ClipboardData.b("", 3);
                    }
                    break;
                case ConditionalFormattingCode.OddRowBanding:
                    // For a five-row table, rows 1 and 3 qualify; in a four-row table row 3 is
                    // last and excluded, leaving only row 1.
                    if (rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows)
                    {
                        oddRowBandFlag = ClipboardData.b("", 3);
                    }
                    break;
                case ConditionalFormattingCode.EvenRowBanding:
                    // Row 0 is excluded as the header, so in a five-row table only row 2
                    // qualifies, because row 4 is last.
                    if (rowIndex != 0 && rowIndex != table.Rows.Count - 1 && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows)
                    {
                        evenRowBandFlag = ClipboardData.b("", 3);
                    }
                    break;
            }
        }
        this.xmlWriter.WriteStartElement(ClipboardData.b("", 3), ClipboardData.b("", 3));
        // The first attribute concatenates all twelve flags; the attributes that follow each carry
        // one flag alone.
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3),
                firstRowFlag + lastRowFlag + flag3 + flag4 + flag5 + flag6 + oddRowBandFlag + evenRowBandFlag + flag9 + flag10 + flag11 + flag12);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), firstRowFlag);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), lastRowFlag);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), flag3);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), flag4);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), flag5);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), flag6);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), oddRowBandFlag);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), evenRowBandFlag);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), flag10);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), flag9);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), flag12);
        this.xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), flag11);
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Returns true if any column code is present with its table switch on, where both banding
    /// codes share ApplyStyleForBandedColumns. It also returns true for a corner code that matches
    /// the row position with both its row and first-column switches on. The cell's column position
    /// plays no part, so the result depends only on rowIndex.
    /// </summary>
    private bool ShouldApplyColumnStyle(IStyle style, int rowIndex, Table table)
    {
        return
        (
                    (style as CharacterStyle2).vim().ContainsKey(ConditionalFormattingCode.FirstColumn) &&
                    table.ApplyStyleForFirstColumn) ||
                    ((style as CharacterStyle2).vim().ContainsKey(ConditionalFormattingCode.LastColumn) &&
                    table.ApplyStyleForLastColumn) ||
                    ((style as CharacterStyle2).vim().ContainsKey(ConditionalFormattingCode.OddColumnBanding) &&
                    table.ApplyStyleForBandedColumns) ||
                    ((style as CharacterStyle2).vim().ContainsKey(ConditionalFormattingCode.EvenColumnBanding) &&
                    table.ApplyStyleForBandedColumns) ||
                    (rowIndex == 0 &&
                    (style as CharacterStyle2).vim().ContainsKey(ConditionalFormattingCode.FirstRowFirstCell) &&
                    table.ApplyStyleForHeaderRow &&
                    table.ApplyStyleForFirstColumn) ||
                    (rowIndex != 0 &&
                    rowIndex == table.Rows.Count - 1 &&
                    (style as CharacterStyle2).vim().ContainsKey(ConditionalFormattingCode.LastRowFirstCell) &&
                    table.ApplyStyleForLastRow && table.ApplyStyleForFirstColumn);
    }
}
