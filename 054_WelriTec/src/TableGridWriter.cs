using WelriTec;
using WelriTec.Collections;
using WelriTec.Formatting;
using System;
using System.Collections;

internal class TableGridWriter
{
    private TableGridWriter()
    {
    }

    internal static void WriteTableColumns(Utf8RtfWriter writer, Table table)
    {
        int stringKey = 18;
        RowFormat format = table.TableFormat;
        ArrayList revisedColumns = GetGridColumns(format.RevisedPr);
        ArrayList columns = format.HasFormatRevision ? GetGridColumns(format) : null;

        writer.ᜊ(ColumnCollection.b("", stringKey));
        foreach (int width in revisedColumns)
        {
            writer.WriteElement(ColumnCollection.b("", stringKey), new object[] { ColumnCollection.b("", stringKey), width });
        }

        if (columns != null)
        {
            writer.ᜊ(ColumnCollection.b("", stringKey));
            writer.ᜊ(ColumnCollection.b("", stringKey));
            foreach (int width in columns)
            {
                writer.WriteElement(ColumnCollection.b("", stringKey), new object[] { ColumnCollection.b("", stringKey), width });
            }

            writer.ᜐ();
            writer.ᜐ();
        }

        writer.ᜐ();
    }

#if WELRITEC_TABLEGRIDWRITER_READER_SYNC // the grid reader and the revision sync: their callers (RowBuilder, RowFormatter) are out; GridWidthInfo, GridEquality and CellAttributes are declared nowhere, ShapeAttributeReader is out
    internal static void ReadGridColumns(ShapeAttributeReader reader, RowFormat format)
    {
        int stringKey = 2;
        int width = 0;
        string name, childName;
        ArrayList columns = new ArrayList();
        format.SetAttr(5103, columns);
        while (reader.__n4e07408562bedb8b60ce05c1(ColumnCollection.b("", stringKey)))
        {
            if ((name = reader.ecd()) == null)
            {
                reader.__nd4735e3a265e16eee03f5971();
                continue;
            }

            if (name == ColumnCollection.b("", stringKey))
            {
                width = 0;
                while (reader.ecn())
                {
                    if ((childName = reader.ecd()) != null && childName == ColumnCollection.b("", stringKey))
                    {
                        width = reader.srm();
                    }
                }

                columns.Add(width);
            }
            else if (name == ColumnCollection.b("", stringKey))
            {
                ReadRevisedGrid(reader, format);
            }
            else
            {
                reader.__nd4735e3a265e16eee03f5971();
            }
        }
    }

    internal static void SyncTableRevisions(Table table)
    {
        GridWidthInfo current = new GridWidthInfo(table, false);
        GridWidthInfo revised = new GridWidthInfo(table, true);
        table.TableFormat.SetAttr(5103, new ArrayList((ICollection)current.acni()));
        foreach (TableRow row in table.Rows)
        {
            current.acnj(row);
            ApplyGridInfo(row.RowFormat, current);
            foreach (TableCell cell in row.Cells)
            {
                cell.CellFormat.GridSpan = (short)current.acnj();
            }
        }

        if (GridEquality.adyb(current.acni(), revised.acni()))
        {
            table.TableFormat.bqe();
            return;
        }

        if (table.TableFormat.FormatRevision == null)
        {
            table.TableFormat.FormatRevision = new CellAttributes(new RowFormat(), "", DateTime.MinValue);
        }

        table.TableFormat.RevisedPr.SetAttr(5103, new ArrayList((ICollection)revised.acni()));
        foreach (TableRow row in table.Rows)
        {
            RowFormat revisedFormat = row.RowFormat.RevisedPr;
            revised.acnj(row);
            ApplyGridInfo(revisedFormat, revised);
            foreach (TableCell cell in row.Cells)
            {
                cell.CellFormat.RevisedPr.GridSpan = (short)revised.acnj();
            }
        }
    }

#endif
    internal static void ApplyRowDefaults(TableRow row)
    {
        ApplyRowFormatting(row, false, false, 0);
    }

    internal static void ApplyRowFormatting(TableRow row, bool setWidth, bool usePercentage, int totalWidth)
    {
        Table table = row.OwnerTable;
        if (!table.TableFormat.HasKey(5103))
        {
            InitializeGridFromFirstRow(table);
        }

        if (table.TableFormat.HasFormatRevision)
        {
            ApplyCellWidths(row, false, setWidth, usePercentage, totalWidth);
        }

        ApplyCellWidths(row, true, setWidth, usePercentage, totalWidth);
    }

#if WELRITEC_TABLEGRIDWRITER_READER_SYNC // GridWidthInfo is declared nowhere
    private static void ApplyGridInfo(RowFormat format, GridWidthInfo info)
    {
        format.SetAttr(5104, info.acnk());
        format.SetAttr(5105, info.acnm());
        format.GridBeforeWidth.aewq((float)info.acnl());
        format.GridAfterWidth.aewq((float)info.acnn());
    }
#endif

    private static void ApplyCellWidths(TableRow row, bool acceptRevision, bool setWidth, bool usePercentage, int totalWidth)
    {
        RowFormat rowFormat = GetEffectiveFormat(row.RowFormat, acceptRevision);
        RowFormat tableFormat = GetEffectiveFormat(row.OwnerTable.TableFormat, acceptRevision);
        ArrayList columns = (ArrayList)tableFormat.GetAttr(5103);
        int gridBefore = (int)rowFormat.GetAttr(5104);
        if (columns.Count <= 0)
        {
            return;
        }

        int column = gridBefore;
        foreach (TableCell cell in row.Cells)
        {
            int width = 0;
            CellFormat cellFormat = cell.CellFormat;
            short span = (short)GetEffectiveFormat(cellFormat, acceptRevision).GetAttr(3900);
            int end = Math.Min(column + span, columns.Count);
            while (column < end)
            {
                width += Convert.ToInt32(columns[column++]);
            }

            if (width == 0)
            {
                continue;
            }

            if (acceptRevision)
            {
                if (setWidth)
                {
                    if (usePercentage)
                    {
                        cellFormat.RevisedPr.CellScaling = (int)((float)width / (float)totalWidth * 100f);
                        cellFormat.RevisedPr.WidthUnit = FtsWidth.Percentage;
                    }
                    else
                    {
                        cellFormat.RevisedPr.CellWidth = width / 20f;
                        cellFormat.RevisedPr.WidthUnit = FtsWidth.Point;
                    }
                }

                cellFormat.RevisedPr.TwipCellWidth = width;
            }
            else if (cellFormat.HasFormatRevision)
            {
                if (setWidth)
                {
                    if (usePercentage)
                    {
                        cell.SetCellWidth((float)width / (float)totalWidth * 100f, FtsWidth.Percentage);
                    }
                    else
                    {
                        cell.SetCellWidth(width / 20f, FtsWidth.Point);
                    }
                }

                cellFormat.TwipCellWidth = width;
            }
        }
    }

    private static RowFormat GetEffectiveFormat(RowFormat format, bool acceptRevision)
    {
        if (acceptRevision)
        {
            RowFormat accepted = (RowFormat)format.Clone();
            accepted.AcceptFormatRevision();
            return accepted;
        }

        return format;
    }

    private static CellFormat GetEffectiveFormat(CellFormat format, bool acceptRevision)
    {
        if (acceptRevision)
        {
            CellFormat accepted = (CellFormat)format.Clone();
            accepted.AcceptFormatRevision();
            return accepted;
        }

        return format;
    }

    private static void InitializeGridFromFirstRow(Table table)
    {
        ArrayList columns = new ArrayList();
        table.TableFormat.SetAttr(5103, columns);
        foreach (TableCell cell in table.FirstRow.Cells)
        {
            float width = cell.CellFormat.CellWidth;
            if (width > 0f)
            {
                columns.Add((int)Math.Round((double)(width * 20f), 2));
            }
        }
    }

#if WELRITEC_TABLEGRIDWRITER_READER_SYNC // the grid reader
    private static void ReadRevisedGrid(ShapeAttributeReader reader, RowFormat format)
    {
        int stringKey = 1;
        string name;
        while (reader.__n4e07408562bedb8b60ce05c1(ColumnCollection.b("", stringKey)))
        {
            if ((name = reader.ecd()) == null || name != ColumnCollection.b("", stringKey))
            {
                reader.__nd4735e3a265e16eee03f5971();
                continue;
            }

            ArrayList columns = (ArrayList)format.ebg(5103);
            if (format.FormatRevision == null)
            {
                format.FormatRevision = new CellAttributes(new RowFormat(), "", DateTime.MinValue);
            }

            format.FormatRevision.egv().SetAttr(5103, columns);
            ReadGridColumns(reader, format);
        }
    }

#endif
    private static ArrayList GetGridColumns(WordAttrCollection format)
    {
        return (ArrayList)format.GetAttr(5103);
    }
}
