/*
 * Reads, writes and recomputes the grid column widths of a table and of its pending format
 * revision, kept as an ArrayList under attribute 5103. ReadRowFormat fills a fresh list from child
 * elements, and hands the earlier list to a revision whenever a grid change element appears.
 * WriteTableLayout writes the revised list, then nests the other list inside when a revision
 * exists. ApplyTableRevisions runs GridWidthTracker over every row to set before/after counts and
 * cell spans, first on the direct formats and then on the revised ones, and ApplyRowFormat later
 * turns spans into cell widths by summing grid columns.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Formatting;

internal class TableFormatWriter
{
    /// <summary>
    /// Only static members exist, so instances are never created.
    /// </summary>
    private TableFormatWriter()
    {
    }

    internal static void WriteTableLayout(DocxXmlWriter document, Table table)
    {
        RowFormat format = table.DocxTableFormat.Format;
        ArrayList revisedGrid = GetGridColumns(format.RevisedPr);
        // Stays null without a revision, which skips the nested block below.
        ArrayList list = format.HasFormatRevision ? GetGridColumns(format) : null;
        document.WriteStartElement(" null 800");
        foreach (int before in revisedGrid)
        {
            document.WriteElement(" null 800", new object[] { " null 800", before });
        }
        if (list != null)
        {
            document.WriteStartElement(" null 800");
            document.WriteStartElement(" null 800");
            foreach (int after2 in list)
            {
                document.WriteElement(" null 800", new object[] { " null 800", after2 });
            }
            document.WriteEndElement();
            document.WriteEndElement();
        }
        document.WriteEndElement();
    }

    /// <summary>
    /// Each matching child adds exactly one width, so the list length equals the number of those
    /// children; a missing attribute, or a float.MaxValue result from ReadFloatValue, leaves that
    /// entry at 0.
    /// </summary>
    internal static void ReadRowFormat(DocumentContext3 reader, RowFormat format)
    {
        ArrayList list4 = new ArrayList();
        // The list is attached before it is filled, so the format sees every width added below.
        format.SetAttr(5103, list4);
        while (reader.ReadChildOf(" null 836"))
        {
            string elementQName = reader.GetLocalName();
            if (elementQName == null)
            {
                reader.SkipElement();
                continue;
            }
            if (elementQName == " null 865")
            {
                float columnWidth = 0f;
                while (reader.MoveToNextAttribute())
                {
                    string attributeName = reader.GetLocalName();
                    if (attributeName == null || attributeName != " null 902")
                    {
                        continue;
                    }
                    float aftergridwidth = reader.ReadFloatValue();
                    if (aftergridwidth != float.MaxValue)
                    {
                        columnWidth = aftergridwidth;
                    }
                }
                list4.Add(columnWidth);
            }
            else if (elementQName == " null 800")
            {
                // The nested read replaces 5103 with a new list, after ReadGridChange has moved
                // the current one into the revision.
                ReadGridChange(reader, format);
            }
            else
            {
                reader.SkipElement();
            }
        }
    }

    internal static void ApplyTableRevisions(Table table)
    {
        // Two trackers start from the same table; only the first is fed rows before the comparison
        // below.
        GridWidthTracker tracker = new GridWidthTracker(table);
        GridWidthTracker revisionTracker = new GridWidthTracker(table);
        table.DocxTableFormat.Format.SetAttr(5103, new ArrayList(tracker.GetGridColumns()));
        foreach (TableRow row in table.Rows)
        {
            tracker.ProcessRow(row);
            ApplyGridProperties(row.RowFormat, tracker);
            foreach (TableCell cell in row.Cells)
            {
                cell.CellFormat.SetAttr(3900, (short) tracker.NextCellSpan());
            }
        }
        // When both trackers report the same columns, the revision adds nothing, so it is removed
        // and no revised spans are written.
        if (ListComparer.AreEqual(tracker.GetGridColumns(), revisionTracker.GetGridColumns()))
        {
            table.DocxTableFormat.Format.RemoveFormatRevision();
            return;
        }
        if (table.DocxTableFormat.Format.FormatRevision == null)
        {
            // A revision is created only when missing, so an existing one keeps its data and just
            // has its grid and spans overwritten.
            table.DocxTableFormat.Format.FormatRevision = new ElementInfo(new RowFormat(), "", DateTime.MinValue);
        }
        table.DocxTableFormat.Format.RevisedPr.SetAttr(5103, new ArrayList(revisionTracker.GetGridColumns()));
        foreach (TableRow row in table.Rows)
        {
            RowFormat revisedFormat = row.RowFormat.RevisedPr;
            revisionTracker.ProcessRow(row);
            ApplyGridProperties(revisedFormat, revisionTracker);
            foreach (TableCell cell in row.Cells)
            {
                cell.CellFormat.RevisedPr.SetAttr(3900, (short) revisionTracker.NextCellSpan());
            }
        }
    }

    internal static void ApplyRowFormat(TableRow row)
    {
        Table table = row.ParentTable;
        // Without a stored grid, the first row's cell widths become the columns.
        if (!table.DocxTableFormat.Format.HasKey(5103))
        {
            InitGridFromFirstRow(table);
        }
        // The false pass runs only for tables with a revision; the true pass always runs
        // afterwards.
        if (table.DocxTableFormat.Format.HasFormatRevision)
        {
            ApplyCellWidths(row, false);
        }
        ApplyCellWidths(row, true);
    }

    private static void ApplyGridProperties(RowFormat format, GridWidthTracker mergedGridProperty)
    {
        format.SetAttr(5104, mergedGridProperty.GetGridBefore());
        format.SetAttr(5105, mergedGridProperty.GetGridAfter());
        format.GridBeforeWidth.SetWidth((float) mergedGridProperty.GetGridBeforeWidth());
        format.GridAfterWidth.SetWidth((float) mergedGridProperty.GetGridAfterWidth());
    }

    private static void ApplyCellWidths(TableRow row, bool asCellWidth)
    {
        RowFormat format = (RowFormat) GetEffectiveFormat(row.RowFormat, asCellWidth);
        RowFormat tableFormat = (RowFormat) GetEffectiveFormat(row.ParentTable.DocxTableFormat.Format, asCellWidth);
        ArrayList gridCols = (ArrayList) tableFormat.GetDirectAttr(5103);
        // The direct GetAttrValue result is reused below as the starting column for the first
        // cell.
        int gridBefore = (int) format.GetAttrValue(5104);
        SetGridOffset(gridCols, format, row, asCellWidth);
        if (gridCols.Count > 0)
        {
            int gridBeforeIndex = gridBefore;
            foreach (TableCell cell in row.Cells)
            {
                CellFormat cellFormat = cell.CellFormat;
                // The index carries over between cells, so each cell starts where the previous
                // span ended.
                short gridspan = (short) GetEffectiveFormat(cellFormat, asCellWidth).GetAttrValue(3900);
                float offestWidth = 0f;
                // Math.Min clamps a span that runs past the grid; with columns [10, 20, 30], index
                // 1 and span 2 sum 20 + 30 = 50, stored as 50 * 20 = 1000.
                int num4 = Math.Min(gridBeforeIndex + gridspan, gridCols.Count);
                while (gridBeforeIndex < num4)
                {
                    offestWidth += (float) gridCols[gridBeforeIndex++];
                }
                // A zero total leaves that cell's width untouched, though its columns are still
                // consumed.
                if (offestWidth == 0f)
                {
                    continue;
                }
                if (asCellWidth)
                {
                    cellFormat.RevisedPr.TwipCellWidth = (int) (offestWidth * 20f);
                }
                else if (cellFormat.HasFormatRevision)
                {
                    cellFormat.TwipCellWidth = (int) (offestWidth * 20f);
                }
            }
        }
    }

    private static WordAttrCollection GetEffectiveFormat(WordAttrCollection attrs, bool asCellWidth)
    {
        // When true, the Clone result has its revision accepted before being returned; when false,
        // the collection itself is returned.
        if (asCellWidth)
        {
            WordAttrCollection acceptedFormat = (WordAttrCollection) attrs.Clone();
            acceptedFormat.AcceptFormatRevision();
            return acceptedFormat;
        }
        return attrs;
    }

    private static void SetGridOffset(ArrayList gridCols, RowFormat mergedGridProperty, TableRow row, bool asCellWidth)
    {
        int gridBefore = (int) mergedGridProperty.GetAttrValue(5104);
        float offestWidth = 0f;
        int gridBeforeIndex = 0;
        // There is no bounds check here, so the before count must not exceed the column count;
        // with columns [10, 20, 30] and a count of 2, the offset is 30, stored as 600.
        while (gridBeforeIndex < gridBefore)
        {
            offestWidth += (float) gridCols[gridBeforeIndex];
            gridBeforeIndex++;
        }
        RowFormat target;
        // Only the true pass writes to the revision's format, and only when the row has one.
        if (row.RowFormat.HasFormatRevision && asCellWidth)
        {
            target = (RowFormat) row.RowFormat.FormatRevision.GetFormat();
        }
        else
        {
            target = row.RowFormat;
        }
        Table.WidthInfo offset = new Table.WidthInfo();
        offset.SetValue(offestWidth * 20f);
        offset.SetType(FtsWidth.Point);
        target.SetAttr(4250, offset);
    }

    private static void InitGridFromFirstRow(Table table)
    {
        ArrayList gridList = new ArrayList();
        table.DocxTableFormat.Format.SetAttr(5103, gridList);
        foreach (TableCell cell in table.FirstRow.Cells)
        {
            gridList.Add(cell.CellFormat.CellWidth);
        }
    }

    private static void ReadGridChange(DocumentContext3 reader, RowFormat format)
    {
        while (reader.ReadChildOf(" null 934"))
        {
            string elementName = reader.GetLocalName();
            // Only the add-grid-column child is read; any other child is skipped whole.
            if (elementName == null || elementName != "addgridcol_java")
            {
                reader.SkipElement();
                continue;
            }
            ArrayList gridList = (ArrayList) format.GetDirectAttr(5103);
            if (format.FormatRevision == null)
            {
                format.FormatRevision = new ElementInfo(new RowFormat(), " null 800", DateTime.MinValue);
            }
            // The current list moves to the revision's format before the nested read gives the
            // direct format a fresh one.
            format.FormatRevision.GetFormat().SetAttr(5103, gridList);
            ReadRowFormat(reader, format);
        }
    }

    private static ArrayList GetGridColumns(WordAttrCollection attrs)
    {
        // A cast of a missing entry yields null, which callers above do not check.
        return (ArrayList) attrs.GetDirectAttr(5103);
    }
}
