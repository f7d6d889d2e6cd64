/*
 * Writes the width of a table cell and the full property block of a table row through the shared
 * writer, taking values either from the live format or from its revision copy. The flags
 * inRevision and inNullTableRevision decide which source is read. WriteRowProperties calls itself
 * once, with inNullTableRevision set, to emit the pre-change row format inside the changed-format
 * element. In both methods each aezt call is paired with a later parameterless aezq call.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : System.IDisposable
{
    private void WriteCellWidth(WelriTec.TableCell cell)
    {
        string s = "";
        // When inRevision is set the width comes from the revision copy of the cell format rather
        // than from the current format.
        WelriTec.Formatting.CellFormat format = inRevision
            ? cell.CellFormat.FormatRevision.abwg() as WelriTec.Formatting.CellFormat
            : cell.CellFormat;
        // A width unit other than these three cases writes nothing.
        switch (format.WidthUnit)
        {
            case WidthType2.Auto:
                writer.aezt(s, tagNames[s]);
                writer.aezp(s, tagNames[s], s);
                writer.aezp(s, tagNames[s], s);
                writer.aezq();
                break;
            case WidthType2.Percentage:
                writer.aezt(s, tagNames[s]);
                writer.aezp(s, tagNames[s], s);
                // Percentage widths are scaled by 50, so a 100 percent cell is written as 5000.
                writer.aezp(s, tagNames[s], FormatInvariant(format.CellWidth * 50f));
                writer.aezq();
                break;
            case WidthType2.Point:
                writer.aezt(s, tagNames[s]);
                writer.aezp(s, tagNames[s], s);
                // Point widths are rounded to whole twips, so 12.5 points becomes 250.
                int twips = (int)System.Math.Round((double)(format.CellWidth * 20f));
                writer.aezp(s, tagNames[s], twips.ToString());
                writer.aezq();
                break;
        }
    }

    private void WriteRowProperties(WelriTec.TableRow row)
    {
        string s = "";
        WelriTec.Formatting.RowFormat format = row.RowFormat;
        // Inside the recursive changed-format call the row format is read from its revision copy,
        // and the table-exception block is skipped.
        if (inNullTableRevision)
        {
            format = row.RowFormat.FormatRevision.abwg() as WelriTec.Formatting.RowFormat;
        }
        else
        {
            // A row counts as nested when its table's owner is a table or a table row. Such rows,
            // and rows flagged HasTblPrEx, get their row format written in an extra block before
            // the main one.
            bool nested = row.OwnerTable.Owner != null
                && (row.OwnerTable.Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table
                    || row.OwnerTable.Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableRow);
            if (nested || row.HasTblPrEx)
            {
                writer.aezt(s, tagNames[s]);
                WriteRowFormat(format, (WelriTec.Table)null);
                writer.aezq();
            }
        }

        writer.aezt(s, tagNames[s]);
        ApplyRowStyle(row);

        if (format.HasValue(123))
        {
            writer.aezt(s, tagNames[s]);
            writer.aezq(s, s, tagNames[s], format.DivId.ToString());
            writer.aezq();
        }

        // The height is written without its sign, so -15 points becomes 300. Height types other
        // than AtLeast and Exactly add no type attribute.
        if (format.Height != 0f)
        {
            writer.aezt(s, tagNames[s]);
            writer.aezq(s, s, tagNames[s], FormatInvariant(System.Math.Abs(format.Height) * 20f));
            switch (format.HeightType)
            {
                case WelriTec.Documents.TableRowHeightType.AtLeast:
                    writer.aezp(s, tagNames[s], s);
                    break;
                case WelriTec.Documents.TableRowHeightType.Exactly:
                    writer.aezp(s, tagNames[s], s);
                    break;
            }
            writer.aezq();
        }

        if (format.IsHeader)
        {
            writer.aezt(s, tagNames[s]);
            writer.aezq();
        }

        WriteXmlProps(format);
        for (int i = 0; i < format.XmlProps2010.Count; i++)
        {
            WriteStreamContent(format.XmlProps2010[i]);
        }

        // Grid-before and grid-after are written only for positive counts. The width value is
        // always written, but a type attribute is added only for Percentage or Point.
        if (format.GridBefore > 0)
        {
            writer.aezt(s, tagNames[s]);
            writer.aezp(s, tagNames[s], format.GridBefore.ToString());
            writer.aezq();
            writer.aezt(s, tagNames[s]);
            switch (format.GridBeforeWidth.vqc())
            {
                case WidthType2.Percentage:
                    writer.aezp(s, tagNames[s], s);
                    break;
                case WidthType2.Point:
                    writer.aezp(s, tagNames[s], s);
                    break;
            }
            writer.aezp(s, tagNames[s], format.GridBeforeWidth.vqb().ToString());
            writer.aezq();
        }

        if (format.GridAfter > 0)
        {
            writer.aezt(s, tagNames[s]);
            writer.aezp(s, tagNames[s], format.GridAfter.ToString());
            writer.aezq();
            writer.aezt(s, tagNames[s]);
            switch (format.GridAfterWidth.vqc())
            {
                case WidthType2.Percentage:
                    writer.aezp(s, tagNames[s], s);
                    break;
                case WidthType2.Point:
                    writer.aezp(s, tagNames[s], s);
                    break;
            }
            writer.aezp(s, tagNames[s], format.GridAfterWidth.vqb().ToString());
            writer.aezq();
        }

        // This element is written only when the key is set and breaking across pages is off.
        if (format.HasValue(4360) && !format.IsBreakAcrossPages)
        {
            writer.aezt(s, tagNames[s]);
            writer.aezq();
        }

        if (format.HasValue(4010))
        {
            // The bidi element is written inside this check only when Bidi is true. The alignment
            // falls back to the default branch for any value other than Center and Right.
            if (format.Bidi)
            {
                writer.aezt(s, tagNames[s]);
                writer.aezq();
            }
            writer.aezt(s, tagNames[s]);
            switch (format.HorizontalAlignment)
            {
                case WelriTec.Documents.RowAlignment.Center:
                    writer.aezq(s, s, tagNames[s], s);
                    break;
                case WelriTec.Documents.RowAlignment.Right:
                    writer.aezq(s, s, tagNames[s], s);
                    break;
                default:
                    writer.aezq(s, s, tagNames[s], s);
                    break;
            }
            writer.aezq();
        }

        if (format.IsInsertRevision)
        {
            // The insert and delete revisions each write their two stored values, and each is
            // followed by its own closing call.
            WriteRevisionFields(s, format.InsertRevision.nvi(), format.InsertRevision.nvk());
            writer.aezq();
        }

        if (format.IsDeleteRevision)
        {
            WriteRevisionFields(s, format.DeleteRevision.nvi(), format.DeleteRevision.nvk());
            writer.aezq();
        }

        if (format.IsChangedFormat)
        {
            // The flag makes the nested call read the revision copy of the format. It is set back
            // to false afterwards, so later rows are again read from their current format.
            inNullTableRevision = true;
            writer.aezt(s, tagNames[s]);
            WriteRowProperties(row);
            writer.aezq();
            inNullTableRevision = false;
        }

        writer.aezq();
    }
}
