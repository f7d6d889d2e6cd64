// Written from its callers (ChartXmlWriter.WriteChartSheet: the chart sheet part, its drawing part and the chart's c:dTable):
// the names that have no other holder (the callers of the others are joined to WorksheetXmlWriter5, XMLTags, Tags and
// XmlSerializationHelper). Each value is the one name its use stands for in ECMA-376 Part 1: chartsheet and the
// sheetView@zoomToFit of CT_ChartsheetView (18.3); wsDr, absoluteAnchor, pos (x, y), graphicFrame@macro (20.5); a:graphic,
// graphicData@uri, graphicFrameLocks, the DrawingML main namespace with its prefix "a" (20.1.2.2); dTable with its
// showHorzBorder, showVertBorder, showOutline and showKeys, in the chart namespace (21.2.2). The member names are not
// the names' own: where a name and its use disagree, the use decides (Layout_Tag is the graphicFrameLocks element;
// WriteDataTable passes ChartMLNamespacePrefix as the dTable element's local name and DataTable_Tag as its namespace).
// Empty: the names that stand for several (ChartsNamespacePrefix: the graphicFrame element and the "c" prefix;
// Chart_Tag: the nvGraphicFramePr, cNvPr, cNvGraphicFramePr and c:chart elements; Value_Tag: cNvPr@name and
// graphicFrameLocks@noGrp; ChartMLNamespace: the spreadsheet drawing, DrawingML main and chart namespaces) and Id_Value
// (the cNvPr id number, which nothing fixes).
internal static class OfficePackageConstants
{
    internal const string ChartsNamespacePrefix = "";
    internal const string Chart_Tag = "";
    internal const string Value_Tag = "";
    internal const string Id_Value = "";

    internal const string Chartsheet_Tag = "chartsheet";
    internal const string ZoomToFit_Attribute = "zoomToFit";

    internal const string WorksheetDrawing_Tag = "wsDr";
    internal const string AbsoluteAnchor_Tag = "absoluteAnchor";
    internal const string Position_Tag = "pos";
    internal const string X_Attribute = "x";
    internal const string Y_Attribute = "y";
    internal const string Macro_Attribute = "macro";
    internal const string Layout_Tag = "graphicFrameLocks";
    // a boolean as the sheet writer writes one (XmlConvert)
    internal const string True_Value = "true";
    internal const string Graphic_Tag = "graphic";
    internal const string GraphicData_Tag = "graphicData";
    internal const string Uri_Attribute = "uri";

    internal const string DataTable_Tag = "http://schemas.openxmlformats.org/drawingml/2006/chart";
    internal const string HorzBorder_Tag = "showHorzBorder";
    internal const string VertBorder_Tag = "showVertBorder";
    internal const string Outline_Tag = "showOutline";
    internal const string ShowKeys_Tag = "showKeys";
}

internal static class OfficeXmlConstants
{
    internal const string ChartMLNamespace = "";

    internal const string DrawingMLNamespacePrefix = "a";
    internal const string DrawingMLNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";
    internal const string ChartMLNamespacePrefix = "dTable";
}
