/*
 * Writes content-control date settings and tables as "w"-prefixed XML through the shared
 * xmlWriter, so every start call must be matched by an end call in the right order. A table goes
 * from WriteTable2 to WriteRowFormat, WriteTable and WriteRows, then each row to WriteRow and
 * WriteCells, and each cell to WriteTableCell. A row or cell that is a content-control type is
 * wrapped in sdt, its properties, an optional sdtEndPr holding the break character's run format,
 * and sdtContent. The pendingIds and cellGroupIds fields hold state for one row only and are
 * emptied after each row.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class SDTWriter : IDisposable
{
    /// <summary>
    /// Each part of the date is written only when it differs from its unset marker:
    /// DateTime.MinValue for the full date, CalendarType.None, a null or empty format string, and a
    /// Lid of -1.
    /// </summary>
    private void WriteSdtDate(SdtDate date)
    {
        xmlWriter.WriteStartElement("w","date");

        if (date.FullDate != DateTime.MinValue)
        {
            // The fullDate attribute is written first, while date is still the open element and
            // before any child element is started.
            xmlWriter.WriteAttributeString("w","fullDate","",SdtDate.FormatFullDate(date.FullDate));
        }

        if (date.CalendarType != CalendarType.None)
        {
            xmlWriter.WriteStartElement("w","calendar");
            xmlWriter.WriteAttributeString("w","val","",CalendarTypeToString(date.CalendarType));
            xmlWriter.WriteEndElement();
        }

        if (!string.IsNullOrEmpty(date.DateFormat))
        {
            xmlWriter.WriteStartElement("w","dateFormat");
            xmlWriter.WriteAttributeString("w","val","",date.DateFormat);
            xmlWriter.WriteEndElement();
        }
        
        if (date.Lid != -1)
        {
            xmlWriter.WriteStartElement("w","lid");
            xmlWriter.WriteAttributeString("w","val","",GetLidString(date.Lid));
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Maps the calendar enum to its val text; None and any unlisted value give null, while the
    /// four Gregorian language variants give an empty string.
    /// </summary>
    private string CalendarTypeToString(CalendarType calendarType)
    {
        switch (calendarType)
        {
            case WelriTec.Documents.CalendarType.Default:
                return "gregorian";
            case WelriTec.Documents.CalendarType.GregorianArabic:
                return "gregorianArabic";
            case WelriTec.Documents.CalendarType.GregorianMiddleEastFrench:
                return "";
            case WelriTec.Documents.CalendarType.GregorianEnglish:
                return "";
            case WelriTec.Documents.CalendarType.GregorianTransliteratedEnglish:
                return "";
            case WelriTec.Documents.CalendarType.GregorianTransliteratedFrench:
                return "";
            case WelriTec.Documents.CalendarType.Hebrew:
                return "hebrew";
            case WelriTec.Documents.CalendarType.Hijri:
                return "hijri";
            case WelriTec.Documents.CalendarType.Japan:
                return "japan";
            case WelriTec.Documents.CalendarType.Korean:
                return "korea";
            case WelriTec.Documents.CalendarType.None:
                return null;
            case WelriTec.Documents.CalendarType.Saka:
                return "saka";
            case WelriTec.Documents.CalendarType.Taiwan:
                return "taiwan";
            case WelriTec.Documents.CalendarType.Thai:
                return "thai";
            default:
                return null ;
        }
    }

    private void WriteBody(Body body)
    {
        // Every body item is written through WriteBodyRegion with false, all inside this single
        // wrapping element.
        xmlWriter.WriteStartElement("", "");
        for (int i = 0; i < body.Items.Count; i++)
        {
            WriteBodyRegion(body.Items[i], false);
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteTable2(Table table)
    {
        // Cached cell widths are cleared first, so the check below finds them missing and
        // ApplyStyle works them out again on each write.
        table.ResetCalculatedCellWidth();
        xmlWriter.WriteStartElement("w", "tbl");
        // A table with no rows gets nothing written after the opening tbl element.
        if (table.Rows.Count <= 0)
            return;
        if (!table.IsHasCaculatedCellWidth)
            table.ApplyStyle();

        // The DOCX table format is used when it has a format, otherwise the first row's format; if
        // the table's own borders are not NoBorder, TableFormat replaces either choice. For
        // example, a bordered table always uses TableFormat.
        RowFormat rowFormat = table.DocxTableFormat.HasFormat ? table.DocxTableFormat.Format : table.Rows[0].RowFormat;
        rowFormat = table.TableFormat.Borders.NoBorder ? rowFormat : table.TableFormat;
        WriteRowFormat(rowFormat, table);

        WriteTable(table);
        WriteRows(table.Rows);
        xmlWriter.WriteEndElement();
    }

    private void WriteRows(RowCollection rowCollection)
    {
        if (rowCollection.Count <= 0)
            return;
        // The revision flags are read once from the first row's owner table and given to every
        // row; with no owner table both stay false.
        bool isInsert = false;
        bool isDelete = false;
        if (rowCollection[0].OwnerTable != null)
            isInsert = rowCollection[0].OwnerTable.IsInsertRevision;
        if (rowCollection[0].OwnerTable != null)
            isDelete = rowCollection[0].OwnerTable.IsDeleteRevision;
        foreach (TableRow row in rowCollection)
        {
            if (row is StructureDocumentTagRow tagRow)
            {
                xmlWriter.WriteStartElement("w", "sdt");
                WriteSdtProperties2(tagRow.SDTProperties);
                if (tagRow.BreakCharacterFormat != null)
                {
                    xmlWriter.WriteStartElement("w","sdtEndPr");
                    WriteRunProperties(tagRow.BreakCharacterFormat);
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteStartElement("w","sdtContent");
                WriteRow(tagRow, isInsert, isDelete);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            else
            {
                WriteRow(row, isInsert, isDelete);
            }
            // Ids gathered while the row was written are emitted after the row's closing tags, and
            // cell group ids are cleared, so neither carries into the next row.
            FlushPendingIds();
            cellGroupIds.Clear();
        }
    }

    private void FlushPendingIds()
    {
        if (pendingIds.Count <= 0)
            return;
        // The count is taken once before the loop, and the list is emptied afterwards so the same
        // ids are not written again by the next row.
        int count = pendingIds.Count;
        for (int i = 0; i < count; i++)
        {
            WriteIdElement(pendingIds[i]);
        }
        pendingIds.Clear();
    }

    private void WriteRow(TableRow row, bool isInsert, bool isDelete)
    {
        // The one-argument WriteRow overload writes the row's own properties inside tr before the
        // cells are written.
        xmlWriter.WriteStartElement("w", "tr");
        WriteRow(row);
        WriteCells(row.Cells);
        xmlWriter.WriteEndElement();
    }

    private void WriteCells(CellCollection cellCollection)
    {
        foreach (TableCell cell in cellCollection)
        {
            // A tagged cell gets the same sdt, sdtEndPr and sdtContent wrapping as a tagged row,
            // with the cell itself inside sdtContent.
            if (cell is StructureDocumentTagCell tagCell)
            {
                xmlWriter.WriteStartElement("w","sdt");
                WriteSdtProperties2(tagCell.SDTProperties);
                if (tagCell.BreakCharacterFormat != null)
                {
                    xmlWriter.WriteStartElement("w", "sdtEndPr");
                    WriteRunProperties(tagCell.BreakCharacterFormat);
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteStartElement("w", "sdtContent");
                WriteTableCell(tagCell);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            else
            {
                WriteTableCell(cell);
            }
        }
    }
}
