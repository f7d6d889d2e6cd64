/*
 * Decides which conditional table-style regions a table cell falls in and writes them as a
 * cnfStyle element through xmlWriter. WriteCellProperties finds the cell's column index, its row's
 * index and its owner table, then looks up that table's style by name in msg.Styles. Each key in
 * the style's vim() collection is checked against the cell's position and the table's
 * ApplyStyleFor switches to set string flags. When no flag ends up true, it sets isFinished and
 * writes nothing.
 */
using System;
using System.IO.Compression;
using System.Text;
using System.Security.Cryptography;
using System.Resources;
using System.Security;
using System.Drawing.Imaging;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Bookmarks;
using Spire.CompoundFile.Doc;

using TableCell = WelriTec.TableCell;
using TableRow = WelriTec.TableRow;

internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Works on the cell, its OwnerRow and that row's OwnerTable. It writes nothing when the table
    /// style is missing or its vim() collection is empty.
    /// </summary>
    private void WriteCellProperties(TableCell cell)
    {
        int cellIndex = cell.GetCellIndex();
        int rowIndex = cell.OwnerRow.GetRowIndex();
        Table table = cell.OwnerRow.OwnerTable;
        // Each flag holds "True" or "False", produced by Boolean.ToString, so the flags can be
        // joined into val and written straight out as attribute values.
        string firstRow = false.ToString();
        string lastRow = false.ToString();
        string firstColumn = false.ToString();
        string lastColumn = false.ToString();
        string oddVBand = false.ToString();
        string evenVBand = false.ToString();
        string oddHBand = false.ToString();
        string evenHBand = false.ToString();
        string firstRowFirstColumn = false.ToString();
        string firstRowLastColumn = false.ToString();
        string lastRowFirstColumn = false.ToString();
        string lastRowLastColumn = false.ToString();
        IStyle style = msg.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, StyleType.TableStyle);
        if (style != null)
        {
            // The style is only inspected through CharacterStyle2.vim(). Its keys, not the table
            // shape alone, decide which positions are tested.
            if ((style as CharacterStyle2).vim().Count > 0)
            {
                // These are zero-based, so a row of 3 cells gives lastCellIndex 2, and a table of
                // 4 rows gives lastRowIndex 3.
                int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
                int lastRowIndex = table.Rows.Count - 1;
                foreach (ConditionalFormattingCode key in (style as CharacterStyle2).vim().Keys)
                {
                    // Each branch tests a different key, so one key can set at most one flag.
                    // Other keys in later passes can still set other flags.
                    if ((key == ConditionalFormattingCode.FirstColumn) && (cellIndex == 0) && table.ApplyStyleForFirstColumn)
                    {
                        firstColumn = true.ToString();
                    }
                    else if ((key == ConditionalFormattingCode.LastColumn) && (cellIndex != 0) && (cellIndex == lastCellIndex) && table.ApplyStyleForLastColumn)
                    {
                        // cellIndex must also be nonzero, so in a one-cell row only firstColumn
                        // can be set, never lastColumn.
                        lastColumn = true.ToString();
                    }
                    else if ((key == ConditionalFormattingCode.OddColumnBanding) && (cellIndex != lastCellIndex) && (cellIndex % 2 == 1) && table.ApplyStyleForBandedColumns)
                    {
                        // In a 4-cell row, indexes 1 and 3 are odd, but 3 is the last cell, so
                        // only index 1 gets oddVBand.
                        oddVBand = true.ToString();
                    }
                    else if ((key == ConditionalFormattingCode.EvenColumnBanding) && (cellIndex != 0) && (cellIndex != lastCellIndex) && (cellIndex % 2 == 0) && table.ApplyStyleForBandedColumns)
                    {
                        // First and last cells are excluded, so in a 4-cell row only index 2
                        // qualifies. In a 3-cell row no cell does, because index 2 is the last.
                        evenVBand = true.ToString();
                    }
                    else if ((key == ConditionalFormattingCode.FirstRowLastCell) && (rowIndex == 0) && (cellIndex != 0) && (cellIndex == lastCellIndex) && table.ApplyStyleForHeaderRow && table.ApplyStyleForLastColumn)
                    {
                        // Corner flags need both the row switch and the column switch on the
                        // table.
                        firstRowLastColumn = true.ToString();
                    }
                    else if ((key == ConditionalFormattingCode.FirstRowFirstCell) && (rowIndex == 0) && (cellIndex == 0) && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
                    {
                        firstRowFirstColumn = true.ToString();
                    }
                    else if ((key == ConditionalFormattingCode.LastRowLastCell) && (rowIndex != 0) && (rowIndex == lastRowIndex) && (cellIndex != 0) && (cellIndex == lastCellIndex) && table.ApplyStyleForLastRow && table.ApplyStyleForLastColumn)
                    {
                        // rowIndex must be nonzero, so a one-row table never sets either last-row
                        // corner flag.
                        lastRowLastColumn = true.ToString();
                    }
                    else if ((key == ConditionalFormattingCode.LastRowFirstCell) && (rowIndex != 0) && (rowIndex == lastRowIndex) && (cellIndex == 0) && table.ApplyStyleForLastRow && table.ApplyStyleForFirstColumn)
                    {
                        lastRowFirstColumn = true.ToString();
                    }
                }

                // Concatenates the twelve flags, for example "FalseFalseTrueFalse" followed by
                // eight "False". Here firstRowLastColumn comes before firstRowFirstColumn, and
                // lastRowLastColumn before lastRowFirstColumn.
                string val = firstRow + lastRow + firstColumn + lastColumn + oddVBand + evenVBand + oddHBand + evenHBand + firstRowLastColumn + firstRowFirstColumn + lastRowLastColumn + lastRowFirstColumn;
                // Twelve copies of "False". This equals val only when no flag was set.
                string none = new StringBuilder().Insert(0, false.ToString(), 12).ToString();
                if (val == none)
                {
                    // Marks the cell as finished and returns before opening any element.
                    isFinished = true;
                    return;
                }

                // Writes the element and its attributes with empty prefix and namespace arguments.
                // It emits val plus every flag, including those still "False".
                xmlWriter.WriteStartElement("cnfStyle", "");
                xmlWriter.WriteAttributeString("", "val", "", val);
                xmlWriter.WriteAttributeString("", "firstRow", "", firstRow);
                xmlWriter.WriteAttributeString("", "lastRow", "", lastRow);
                xmlWriter.WriteAttributeString("", "firstColumn", "", firstColumn);
                xmlWriter.WriteAttributeString("", "lastColumn", "", lastColumn);
                xmlWriter.WriteAttributeString("", "oddVBand", "", oddVBand);
                xmlWriter.WriteAttributeString("", "evenVBand", "", evenVBand);
                xmlWriter.WriteAttributeString("", "oddHBand", "", oddHBand);
                xmlWriter.WriteAttributeString("", "evenHBand", "", evenHBand);
                xmlWriter.WriteAttributeString("", "firstRowFirstColumn", "", firstRowFirstColumn);
                xmlWriter.WriteAttributeString("", "firstRowLastColumn", "", firstRowLastColumn);
                xmlWriter.WriteAttributeString("", "lastRowFirstColumn", "", lastRowFirstColumn);
                xmlWriter.WriteAttributeString("", "lastRowLastColumn", "", lastRowLastColumn);
                xmlWriter.WriteEndElement();
            }
        }
    }
}
