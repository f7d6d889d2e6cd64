/*
 * Writes parts of a chart's XML: the pivot source, the relation to the chart's drawing, the page
 * setup and the legend with its entries. Each method writes to the given XmlWriter, and the
 * relation and page-setup steps also work on the chart's DataHolder and a RelationsCollection.
 * WriteChartRelation may create a relation id and keep it only if the drawing is written.
 * WriteLegend writes its children in a fixed order and calls WriteLegendEntry once for each entry.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartSeriesXmlWriter
{
    /// <summary>
    /// A live pivot table takes precedence over the preserved source string. When both are null,
    /// nothing is written.
    /// </summary>
    private void WritePivotSource(XmlWriter writer, XlsChart chart)
    {
        if(chart == null)
            throw new ArgumentNullException("chart");
        if(writer == null)
            throw new ArgumentNullException("writer");

        IPivotTable pivotTable = chart.PivotTable;
        string pivotSource = chart.PreservedPivotSource;

        if(pivotTable != null)
            pivotSource = BuildPivotTableName(pivotTable);
        if(pivotSource == null)
            return;

        writer.WriteStartElement("", STR_pivotSource, STR_ssMainNS);
        writer.WriteStartElement("", "name", STR_ssMainNS);
        writer.WriteString(pivotSource);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Joins the worksheet name and the pivot table name with '!', so sheet "Sheet1" with table
    /// "PT1" gives "Sheet1!PT1".
    /// </summary>
    static private string BuildPivotTableName(IPivotTable pivotTable)
    {
        if(pivotTable == null)
            throw new ArgumentNullException("pivotTable");

        XlsPivotTable pt = pivotTable as XlsPivotTable;
        IWorksheet ws = pt.Worksheet;
        StringBuilder builder = new StringBuilder();
        builder.Append("");
        builder.Append(ws.Name);
        builder.Append('!');
        builder.Append(pivotTable.Name);
        return builder.ToString();
    }

    /// <summary>
    /// Reuses the DataHolder's stored relation id or generates a new one. If WriteVmlDrawing
    /// reports that nothing was written, the id is removed again so the collection keeps no
    /// relation without a matching element.
    /// </summary>
    private void WriteChartRelation(XmlWriter writer, XlsChart chart, string relationName)
    {
        if(writer == null)
            throw new ArgumentNullException("writer");
        if(chart == null)
            throw new ArgumentNullException("chart");

        // Runs only when some shapes are not counted as VML; for example, 3 shapes with 3 VML
        // shapes gives 0 and skips everything.
        if(chart.Shapes.Count - chart.VmlShapesCount > 0)
        {
            WorksheetPartWriter data = chart.DataHolder;
            RelationsCollection relations = chart.Relations;
            string id = data.GetVmlRelationId();
            if(id == null)
            {
                data.SetVmlRelationId(id = relations.GenerateRelationId());
                // The new id is entered in the collection before WriteVmlDrawing receives it.
                relations[id] = null;
            }
            if(data.WriteVmlDrawing((XlsWorksheetBase)chart, relations, id, "", ""))
            {
                writer.WriteStartElement(STR_backWallChart, STR_ssMainNS);
                writer.WriteAttributeString(STR_idAttr, STR_ssRelationsNS, id);
                writer.WriteEndElement();
            }
            else
                relations.Remove(id);
        }
    }

    /// <summary>
    /// Base and chart-specific settings share one fresh write context inside a single pageSetup
    /// element, and the shape relations are added to the same relations collection before the
    /// element closes.
    /// </summary>
    private void WritePageSetup(XmlWriter writer, XlsChart chart, RelationsCollection relations)
    {
        if(writer == null)
            throw new ArgumentNullException("writer");
        if(chart == null)
            throw new ArgumentNullException("chart");

        IChartPageSetup setup = chart.PageSetup;
        writer.WriteStartElement("pageSetup", STR_ssMainNS);
        IXmlWriteContext context = new DefaultWriteContext();
        PageSetupWriter.WritePageSetupBase(writer, (IPageSetupBase)setup, context);
        PageSetupWriter.WriteChartPageSetup(writer, (XlsWorksheetBase)chart, context, relations);
        chart.DataHolder.WriteShapeRelations((XlsWorksheetBase)chart, relations);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Children are written in this order: position, entries, layout, overlay, shape properties,
    /// then text.
    /// </summary>
    private void WriteLegend(XmlWriter writer, IChartLegend legend, XlsChart chart)
    {
        LegendPositionType position;
        if(writer == null)
            throw new ArgumentNullException("writer");
        if(legend == null)
            throw new ArgumentNullException("legend");
        if(chart == null)
            throw new ArgumentNullException("chart");
        writer.WriteStartElement(STR_legend, STR_ssMainNS);
        position = chart.Position;

        if(position != LegendPositionType.NotDocked)
        {
            // A docked position is converted to the XLSX enum by its numeric value, and the enum
            // name becomes the element value.
            XLSXLegendPosition legendPosition = (XLSXLegendPosition)position;
            ChartXmlHelper.WriteSingleValueElement(writer, STR_legendPos, legendPosition.ToString());
        }
        else
        {
            // For a legend that is not docked, the position comes from the raw legend record's
            // byte at index 16 shifted right by one. If the record or its data is missing, no
            // position element is written.
            RawRecord record = ((XlsChartLegend)chart.Legend).LegendRecord;
            if(record != null && record.Data != null && record.Data.Length >= 16)
            {
                string positionValue;
                // The mapping is 0 to b, 1 to tr, 2 to t, 3 to r and 4 to l, with any other value
                // giving r; for example, byte 6 shifts to 3 and gives r.
                switch(record.Data[16] >> 1)
                {
                    case 0:
                        positionValue = XLSXLegendPosition.b.ToString();
                        break;
                    case 1:
                        positionValue = XLSXLegendPosition.tr.ToString();
                        break;
                    case 2:
                        positionValue = XLSXLegendPosition.t.ToString();
                        break;
                    case 3:
                        positionValue = XLSXLegendPosition.r.ToString();
                        break;
                    case 4:
                        positionValue = XLSXLegendPosition.l.ToString();
                        break;
                    default:
                        positionValue = XLSXLegendPosition.r.ToString();
                        break;
                }
                ChartXmlHelper.WriteSingleValueElement(writer, STR_legendPos, positionValue);
            }
        }

        IChartLegendEntries entries = legend.LegendEntries;
        IWorkbook workbook = chart.Workbook;
        int length = entries.Count;
        for(int iEntry = 0; iEntry < length; iEntry++)
        {
            // The loop index is passed so each written entry records its position in the
            // collection.
            WriteLegendEntry(writer, entries[iEntry], iEntry, workbook);
        }

        var xls = legend as XlsChartLegend;
        // An automatically positioned legend gets an empty layout element. Otherwise a manual
        // layout is built from the stored coordinates.
        if(xls.AutoPosition)
        {
            writer.WriteStartElement("layout", STR_ssMainNS);
            writer.WriteEndElement();
        }
        else
        {
            ChartManualLayout attributes = new ChartManualLayout();
            if(xls.InnerLayoutTarget)
                attributes.LayoutTarget = "";
            // A negative value leaves that attribute out. Other values are divided by 4000, so a
            // height of 2000 becomes "0.5", and invariant culture keeps the decimal point a dot in
            // any locale.
            if(xls.Height >= 0)
            {
                double h = xls.Height / 4000.0d;
                attributes.Height = h.ToString(CultureInfo.InvariantCulture);
            }
            if(xls.Width >= 0)
            {
                double w = xls.Width / 4000.0d;
                attributes.Width = w.ToString(CultureInfo.InvariantCulture);
            }
            if(xls.X >= 0)
            {
                double x = xls.X / 4000.0d;
                attributes.Left = x.ToString(CultureInfo.InvariantCulture);
            }
            if(xls.Y >= 0)
            {
                double y = xls.Y / 4000.0d;
                attributes.Top = y.ToString(CultureInfo.InvariantCulture);
            }
            // Each mode attribute is set only when its dimension was written. Height and width
            // test the negated flags, while X and Y test the flags directly.
            if(!xls.IsHMode && xls.Height >= 0)
                attributes.HeightMode = "";
            if(!xls.IsWMode && xls.Width >= 0)
                attributes.WidthMode = "";
            if(xls.IsXMode && xls.X >= 0)
                attributes.XMode = "";
            if(xls.IsYMode && xls.Y >= 0)
                attributes.YMode = "";
            ChartXmlHelper.WriteTextAttributes(writer, attributes);
        }

        // The overlay value is the inverse of IncludeInLayout: true writes STR_0 and false writes
        // STR_1.
        if(legend.IncludeInLayout)
            ChartXmlHelper.WriteSingleValueElement(writer, STR_overlay, STR_0);
        else
            ChartXmlHelper.WriteSingleValueElement(writer, STR_overlay, STR_1);

        ChartXmlHelper.WriteSpPrElement(writer, (IChartFillBorder)xls.FrameFormat, chart, false);
        // Text properties are written only when the legend text area's paragraph type is Default.
        bool isDefaultParagraph = ((MellaRio.Charts.ChartTextArea)legend.TextArea).ParagraphType == ChartParagraphType.Default;
        if(isDefaultParagraph)
            WriteTextArea(writer, legend.TextArea, workbook, 10);
        writer.WriteEndElement();
    }

    /// <summary>
    /// An entry that is neither deleted nor formatted produces no output. Otherwise the element
    /// holds the index, a true flag if the entry is deleted, and the text area if it is formatted.
    /// </summary>
    private void WriteLegendEntry(XmlWriter writer, IChartLegendEntry entry, int index, IWorkbook workbook)
    {
        if(writer == null)
            throw new ArgumentNullException("writer");
        if(entry == null)
            throw new ArgumentNullException("");

        if(!entry.IsDeleted && !entry.IsFormatted)
            return;

        writer.WriteStartElement("", STR_ssMainNS);
        ChartXmlHelper.WriteSingleValueElement(writer, "", index.ToString());
        if(entry.IsDeleted)
            ChartXmlHelper.WriteSingleValueElement(writer, "", true);
        if(entry.IsFormatted)
            WriteTextArea(writer, entry.TextArea, workbook, 10);
        writer.WriteEndElement();
    }
}
