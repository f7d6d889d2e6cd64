/*
 * Writes a chart shape into a worksheet drawing and stores the chart itself as a separate package
 * part. Serialize first calls SerializeChart, which takes a new chart part path from a counter on
 * the shared workbook context, writes the chart XML into a memory stream stored as an archive
 * entry, and registers a shape relation and a content-type override, returning the relation id.
 * Serialize then opens the anchor element, writes the two cell corners and calls SerializeProlog
 * to emit the graphic frame that points at that id. After the anchor closes, it writes the chart's
 * own relations file.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartShapeWriter : ShapeXmlWriter
{
    public const string ChartPartPathFormat = "/xl/charts/chart{0}.xml";

    public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetPartWriter serData, RelationsCollection rel)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");
        if (serData == null)
            throw new ArgumentNullException("serData");

        // A parent collection without a worksheet marks the shape as a member of a group. This
        // flag selects the anchor element name, whether editAs is written and where the column
        // numbers are read from.
        bool groupshape = shape.ParentShapes.Worksheet == null;
        XlsChartShape chShape = (XlsChartShape)shape;
        XlsChart chart = chShape.ChartObject;
        string filePath = null;
        // The chart part is written first because its relation id is embedded in the graphic frame
        // written below.
        string relationID = SerializeChart(serData, chart, out filePath);

        if (groupshape)
            writer.WriteStartElement(ElementPic, Namespace);
        else
            writer.WriteStartElement(ElementTwoCellAnchor, Namespace);

        if (!groupshape)
            writer.WriteAttributeString(AttributeEditAs, GetName(shape));

        if (groupshape)
        {
            // Inside a group, the columns come from the client anchor instead of the shape's own
            // column properties.
            WriteCellAnchor(writer, ElementPic, shape.ClientAnchor.GetLeftColumn(), shape.LeftColumnOffset, shape.TopRow,
                shape.TopRowOffset, shape.Worksheet, Prefix);
            WriteCellAnchor(writer, ElementPic, shape.ClientAnchor.GetRightColumn(), shape.RightColumnOffset,
                shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, Prefix);
        }
        else
        {
            WriteCellAnchor(writer, ElementPic, shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset,
                shape.Worksheet, Prefix);
            WriteCellAnchor(writer, ElementPic, shape.RightColumn, shape.RightColumnOffset, shape.BottomRow,
                shape.BottomRowOffset, shape.Worksheet, Prefix);
        }

        SerializeProlog(writer, chShape, relationID, serData, false);

        writer.WriteEndElement();
        // The path begins with a slash, so Substring(1) passes a relative name such as
        // "xl/charts/chart3.xml".
        serData.WriteRelationsFile(chart.Relations, filePath.Substring(1));
    }

    internal string SerializeChart(WorksheetPartWriter serData, XlsChart chart,
        out string filePath)
    {
        if (serData == null)
            throw new ArgumentNullException("serData");
        if (chart == null)
            throw new ArgumentNullException("chart");

        // The writers are flushed rather than disposed, because disposing the StreamWriter would
        // also close the memory stream handed to the archive.
        MemoryStream chartStream = new MemoryStream();
        StreamWriter chartStreamWriter = new StreamWriter(chartStream);
        XmlWriter chartWriter = UtilityMethods.CreateWriter(chartStreamWriter);
        filePath = GetNewChartXmlName(serData, chart);
        ChartXmlWriter serializator = new ChartXmlWriter();
        WorkbookDataHolder data = serData.GetContext();
        // Only charts without a data holder are registered with the context, so an already
        // attached chart is not registered twice.
        if (chart.DataHolder == null)
            data.RegisterChart(chart, filePath);
        serializator.WriteChart(chartWriter, chart, filePath);
        // Both flushes are required because each writer buffers into the next layer. Without them
        // the archive entry could miss the chart's final bytes.
        chartWriter.Flush();
        chartStreamWriter.Flush();

        string partName = UtilityMethods.TrimLeadingSlash(filePath);
        data.GetArchive().SetEntryStream(partName, chartStream, true, FileAttributes.Archive);

        // The id comes from the worksheet's shape relations and maps to the chart path; the same
        // path also receives a content-type override.
        string relationID = serData.GetShapeRelations().GenerateRelationId();
        serData.GetShapeRelations()[relationID] = new NamedFlag(filePath, RelationType.Style.ToString());
        data.GetContentTypeOverrides()[filePath] = RelationType.Style.ToString();
        return relationID;
    }

    public static string GetNewChartXmlName(WorksheetPartWriter data, XlsChart chart)
    {
        if (data == null)
            throw new ArgumentNullException("workbook");
        if (chart == null)
            throw new ArgumentNullException("chart");

        int chartNumber;
        WorkbookDataHolder holder = data.GetContext();
        // Pre-increment on the shared holder gives each call a fresh number. For example, if
        // NextChartNumber is 2, it becomes 3 and the name is "/xl/charts/chart3.xml".
        chartNumber = ++holder.NextChartNumber;
        return string.Format(ChartPartPathFormat, chartNumber);
    }

    internal void SerializeProlog(XmlWriter writer, XlsChartShape shape, string relationId, WorksheetPartWriter serData,
        bool groupshape)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");
        // A null id and an empty id are both rejected with the same out-of-range exception.
        if (relationId == null)
            throw new ArgumentOutOfRangeException("relationId");
        if (relationId.Length == 0)
            throw new ArgumentOutOfRangeException("relationId");
        if (serData == null)
            throw new ArgumentNullException("serData");

        // Group membership is decided the same way as in Serialize, by the absence of a worksheet
        // on the parent collection.
        bool isGroupChild = shape.ParentShapes.Worksheet == null;
        if (!isGroupChild)
            writer.WriteStartElement(XmlRoot, Namespace);
        else
            writer.WriteStartElement(XmlRoot, Namespace);

        writer.WriteAttributeString(AttributeMacro, string.Empty);
        WriteNonVisualFrameProperties(writer, shape, serData);

        // Only a true groupshape argument writes the shape's own offset and extents; every other
        // case writes zeros. Serialize passes false here.
        if (groupshape)
            WriteOff(writer, Prefix, XmlRoot, shape.OffsetX, shape.OffsetY, shape.ExtentsX,
                shape.ExtentsY);
        else if (isGroupChild)
            WriteOff(writer, Prefix, XmlRoot, 0, 0, 0, 0);
        else
            WriteOff(writer, Prefix, XmlRoot, 0, 0, 0, 0);

        WriteGraphicFrameHead(writer, shape, relationId);
        writer.WriteEndElement();

        // The empty client-data element is added only outside a group frame.
        if (!groupshape)
            writer.WriteElementString(ElementClientData, Namespace, string.Empty);
    }

    private void WriteGraphicFrameHead(XmlWriter writer, XlsChartShape shape, string relationId)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");
        if (relationId == null)
            throw new ArgumentOutOfRangeException("relationId");
        if (relationId.Length == 0)
            throw new ArgumentOutOfRangeException("relationId");

        // Three nested elements are written here: graphic, then graphicData with the chart uri,
        // then the chart reference carrying the relation id in the relationships namespace. The
        // three end calls close them in reverse order.
        writer.WriteStartElement("graphic", Namespace);
        writer.WriteStartElement("graphicData", Namespace);
        writer.WriteAttributeString("uri", RelationType.GraphChart.ToString());
        writer.WriteStartElement(PrefixC, "chart", SchemaC);
        writer.WriteAttributeString("id", SchemaR, relationId);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteNonVisualFrameProperties(XmlWriter writer, XlsChartShape shape, WorksheetPartWriter serData)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (shape == null)
            throw new ArgumentNullException("shape");

        // The frame element wraps the non-visual shape properties and an empty frame-properties
        // element, and it is closed after the branch.
        bool isGroupChild = shape.ParentShapes.Worksheet == null;
        if (isGroupChild)
        {
            writer.WriteStartElement(ElementNonVisualFrame, Namespace);
            WriteNVShapePr(writer, shape, serData, Prefix);
            writer.WriteElementString(ElementNonVisualFrameProperties, Namespace, string.Empty);
        }
        else
        {
            writer.WriteStartElement(ElementNonVisualFrame, Namespace);
            WriteNVShapePr(writer, shape, serData, Prefix);
            writer.WriteElementString(ElementNonVisualFrameProperties, Namespace, string.Empty);
        }

        writer.WriteEndElement();
    }
}
