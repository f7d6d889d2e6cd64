/*
 * Serializes parts of a chart to XML through an XmlWriter: the pivot table source, the chart's
 * drawing relation, page setup, and the legend with its entries. Each method first checks its
 * writer, chart and other object arguments and throws ArgumentNullException on null, with every
 * element, attribute and parameter name taken from RecordTableEnumerator.b. WriteLegend calls
 * WriteLegendEntry once per entry and hands text formatting to WriteTextArea. WriteChartRelation
 * keeps the chart's relation id in its DataHolder, so later calls reuse that id, and it drops the
 * id from the relations collection when no drawing is written.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartXmlWriter
{
    /// <summary>
    /// Writes the pivot source as text inside two nested elements. The name built from a live pivot
    /// table takes priority over the preserved source string.
    /// </summary>
    private void WritePivotTableSource(XmlWriter writer, XlsChart chart)
    {
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("A_1", 5));
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("A_0", 5));

        IPivotTable pivotTable = chart.PivotTable;
        string source = chart.PreservedPivotSource;
        if (pivotTable != null)
            source = GetPivotTableSourceName(pivotTable);

        // A chart with neither a pivot table nor a preserved source produces no output at all, not
        // a pair of empty elements.
        if (source == null)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("ExcelChart", 5), RecordTableEnumerator.b("Sheet", 5), RecordTableEnumerator.b("Target", 5));
        writer.WriteStartElement(RecordTableEnumerator.b("OriginData", 5), RecordTableEnumerator.b("PivotCache", 5), RecordTableEnumerator.b("PivotCacheId", 5));
        writer.WriteString(source);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Builds the reference from the prefix returned by RecordTableEnumerator.b, then the worksheet
    /// name, '!' and the table name. For worksheet "Sheet1" and table "PT1", the result ends in
    /// "Sheet1!PT1". The worksheet is read through the XlsPivotTable cast of the argument.
    /// </summary>
    private static string GetPivotTableSourceName(IPivotTable table)
    {
        if (table == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("Table", 14));

        XlsPivotTable pivotTable = table as XlsPivotTable;
        IWorksheet worksheet = pivotTable.Worksheet;
        StringBuilder builder = new StringBuilder();
        builder.Append(RecordTableEnumerator.b("#", 14));
        builder.Append(worksheet.Name);
        builder.Append('!');
        builder.Append(table.Name);
        return builder.ToString();
    }

    private void WriteChartRelation(XmlWriter writer, XlsChart chart, string partName)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("workbookRelation", 7));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("chart", 7));

        // Counts only shapes that are not VML shapes. For example, 3 shapes of which 3 are VML
        // gives 0, so the method returns before any relation id is created.
        if (chart.Shapes.Count - chart.VmlShapesCount <= 0)
            return;

        WorksheetPartWriter dataHolder = chart.DataHolder;
        RelationsCollection relations = chart.Relations;
        string relationId = dataHolder.GetChartRelationId();
        // On first use, a new id is generated and stored in the data holder so later calls reuse
        // it. Its key is also reserved in relations with a null entry, so the next
        // GenerateRelationId call cannot hand out the same id.
        if (relationId == null)
        {
            dataHolder.SetChartRelationId(relationId = relations.GenerateRelationId());
            relations[relationId] = null;
        }

        // The element carrying relationId is written only when WriteVmlDrawing reports success.
        // Otherwise the id is removed from relations, even one stored by an earlier call, while
        // the data holder still keeps it.
        if (chart.DataHolder.WriteVmlDrawing(chart, relations, relationId, RecordTableEnumerator.b("id", 7), RecordTableEnumerator.b("id", 7)))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("chartSpace", 7), RecordTableEnumerator.b("drawingml/2006/chart", 7));
            writer.WriteAttributeString(RecordTableEnumerator.b("xmlns:r", 7), RecordTableEnumerator.b("relationships", 7), relationId);
            writer.WriteEndElement();
        }
        else
        {
            relations.Remove(relationId);
        }
    }

    /// <summary>
    /// Wraps print settings, the header/footer drawing and shape relations in one element. The same
    /// NullWriteContext target goes to both WorksheetXmlWriter5 calls, and shape relations are
    /// added to relations before the element closes.
    /// </summary>
    private void WritePageSetup(XmlWriter writer, XlsChart chart, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("excelRel", 4));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("setup", 4));

        IChartPageSetup pageSetup = chart.PageSetup;
        writer.WriteStartElement(RecordTableEnumerator.b("pageSetup", 4), RecordTableEnumerator.b("id", 4));
        IPageSetupTarget target = new NullWriteContext();
        WorksheetXmlWriter5.WritePrintSetup(writer, pageSetup, target);
        WorksheetXmlWriter5.WriteHeaderFooterDrawing(writer, chart, target, relations);
        chart.DataHolder.WriteShapeRelations(chart, relations);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the legend's children in a fixed order: position, entries, layout, overlay flag, fill
    /// and border, then text formatting.
    /// </summary>
    private void WriteLegend(XmlWriter writer, IChartLegend legend, XlsChart chart)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("xText", 11));
        if (legend == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("LayoutElement", 11));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("result", 11));

        XlsChartLegend legendImpl = legend as XlsChartLegend;

        writer.WriteStartElement(RecordTableEnumerator.b("legend", 11), RecordTableEnumerator.b("drawingml/2006/chart", 11));
        LegendPositionType position = legend.Position;
        // A legend that is not docked takes its position from byte 16 of the raw legend record. If
        // the record or its data is missing, or it is 16 bytes or shorter, no position element is
        // written.
        if (position == LegendPositionType.NotDocked)
        {
            RawBiffRecord record = (chart.Legend as XlsChartLegend).LegendRecord;
            if (record != null && record.Data != null && record.Data.Length > 16)
            {
                string positionName;
                // The shift drops the low bit, so bytes 6 and 7 both give 3 and map to r. Any byte
                // of 10 or more shifts past 4 and also falls back to r.
                switch (record.Data[16] >> 1)
                {
                    case 0:
                        positionName = XLSXLegendPosition.b.ToString();
                        break;
                    case 1:
                        positionName = XLSXLegendPosition.tr.ToString();
                        break;
                    case 2:
                        positionName = XLSXLegendPosition.t.ToString();
                        break;
                    case 3:
                        positionName = XLSXLegendPosition.r.ToString();
                        break;
                    case 4:
                        positionName = XLSXLegendPosition.l.ToString();
                        break;
                    default:
                        positionName = XLSXLegendPosition.r.ToString();
                        break;
                }
                ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("position", 11), positionName);
            }
        }
        else
        {
            // Docked positions are cast straight to XLSXLegendPosition and written by enum name,
            // so each LegendPositionType value in use must match a member of XLSXLegendPosition.
            XLSXLegendPosition legendPosition = (XLSXLegendPosition)position;
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("position", 11), legendPosition.ToString());
        }

        IChartLegendEntries entries = legend.LegendEntries;
        IWorkbook workbook = chart.Workbook;
        int count = entries.Count;
        // The index passed is the entry's position in the collection, and WriteLegendEntry writes
        // it as the entry's index element.
        for (int index = 0; index < count; index++)
        {
            this.WriteLegendEntry(writer, entries[index], index, workbook);
        }

        // An auto-positioned legend gets an empty layout element; otherwise a manual layout is
        // built from the stored size and position.
        if (legendImpl.AutoPosition)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("layout", 11), RecordTableEnumerator.b("drawingml/2006/chart", 11));
            writer.WriteEndElement();
        }
        else
        {
            ChartManualLayout settings = new ChartManualLayout();
            if (legendImpl.InnerLayoutTarget)
                settings.LayoutTarget = RecordTableEnumerator.b("show-legend-key", 11);
            // Each stored value is divided by 4000 and formatted with the invariant culture, so
            // 2000 becomes "0.5" whatever the locale. A negative value leaves that setting unset.
            if (legendImpl.Height >= 0)
                settings.Height = (legendImpl.Height / 4000d).ToString(CultureInfo.InvariantCulture);
            if (legendImpl.Width >= 0)
                settings.Width = (legendImpl.Width / 4000d).ToString(CultureInfo.InvariantCulture);
            if (legendImpl.X >= 0)
                settings.Left = (legendImpl.X / 4000d).ToString(CultureInfo.InvariantCulture);
            if (legendImpl.Y >= 0)
                settings.Top = (legendImpl.Y / 4000d).ToString(CultureInfo.InvariantCulture);
            // Each mode is set only when its matching size or position is set. The height and
            // width modes apply when their flags are false, but the X and Y modes apply when their
            // flags are true.
            if (!legendImpl.IsHMode && legendImpl.Height >= 0)
                settings.HeightMode = RecordTableEnumerator.b("ltrPos", 11);
            if (!legendImpl.IsWMode && legendImpl.Width >= 0)
                settings.WidthMode = RecordTableEnumerator.b("b", 11);
            if (legendImpl.IsXMode && legendImpl.X >= 0)
                settings.XMode = RecordTableEnumerator.b("xMode", 11);
            if (legendImpl.IsYMode && legendImpl.Y >= 0)
                settings.YMode = RecordTableEnumerator.b("yMode", 11);
            ChartTextAreaWriter.WriteTextAttributes(writer, settings);
        }

        // IncludeInLayout chooses which of two values the overlay element carries.
        if (legend.IncludeInLayout)
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("overlay", 11), RecordTableEnumerator.b("included", 11));
        else
            ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("overlay", 11), RecordTableEnumerator.b("excluded", 11));

        ChartTextAreaWriter.WriteChartFillBorder(writer, legendImpl.FrameFormat, chart, false);
        // Text formatting is written only for the Default paragraph type, with 10.0 passed to
        // WriteTextArea.
        bool isDefaultParagraph = ((IChartTextAreaExtended)legend.TextArea).ParagraphType == ChartParagraphType.Default;
        if (isDefaultParagraph)
            this.WriteTextArea(writer, legend.TextArea, workbook, 10.0);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an entry only if it is deleted or formatted. Because the collection index is written
    /// rather than a running count, kept entries hold their positions even when others are skipped.
    /// </summary>
    private void WriteLegendEntry(XmlWriter writer, IChartLegendEntry entry, int index, IWorkbook workbook)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("result", 19));
        if (entry == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("LayoutElement", 19));

        if (!entry.IsDeleted && !entry.IsFormatted)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("legendEntry", 19), RecordTableEnumerator.b("http://schemas.openxmlformats.org/drawingml/2006/chart", 19));
        ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("idx", 19), index.ToString());
        // The deleted and formatted flags are independent, so one entry can carry both the delete
        // element and its text area.
        if (entry.IsDeleted)
            ChartTextAreaWriter.WriteBooleanElement(writer, RecordTableEnumerator.b("delete", 19), true);
        if (entry.IsFormatted)
            this.WriteTextArea(writer, entry.TextArea, workbook, 10.0);
        writer.WriteEndElement();
    }
}
