// Written from its callers: the names ChartShapeWriter (XlsChartShapeSerializator.cs1.cs)
// writes a worksheet chart's drawing anchor with. Each name that stands for one name by its uses takes the
// SpreadsheetML drawing name (ECMA-376 Part 1, 20.5.2.33 twoCellAnchor and its editAs, 20.5.2.16 graphicFrame's macro,
// 20.5.2.3 clientData, 20.5.2.25/20.5.2.6 nvGraphicFramePr/cNvGraphicFramePr, the c:chart reference with its r:id
// in the chart and relationships namespaces, the chart namespace as graphicData's uri). Empty, as the emptied
// placeholders: the names that stand for several (ElementPic: the group child's root, from and to; Namespace: the
// spreadsheet drawing and the DrawingML main namespaces; XmlRoot: graphicFrame and the DrawingML main namespace;
// Prefix, named a prefix and passed where a namespace is; RelationType.Style: the chart part's relation type and its
// content type).
internal partial class ChartShapeWriter
{
    private const string ElementPic = "";
    private const string Namespace = "";
    private const string XmlRoot = "";
    private const string Prefix = "";

    private const string ElementTwoCellAnchor = "twoCellAnchor";
    private const string AttributeEditAs = "editAs";
    private const string AttributeMacro = "macro";
    private const string ElementClientData = "clientData";
    private const string ElementNonVisualFrame = "nvGraphicFramePr";
    private const string ElementNonVisualFrameProperties = "cNvGraphicFramePr";
    private const string PrefixC = "c";
    private const string SchemaC = "http://schemas.openxmlformats.org/drawingml/2006/chart";
    private const string SchemaR = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

    private static class RelationType
    {
        internal const string Style = "";
        internal const string GraphChart = SchemaC;
    }
}
