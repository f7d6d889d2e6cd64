// Written from its caller ChartAxisReader: the DrawingML chart element, attribute and value names it reads (ECMA-376 Part 1, 21.2 chart axes; 21.1 text).
internal static class Excel97To2007Mapping
{
    internal static class Nodes
    {
        internal const string CategoryAxisNode = "catAx";
        internal const string ValueAxisNode = "valAx";
        internal const string SeriesAxisNode = "serAx";
    }

    internal static class Element
    {
        internal const string AxisId = "axId";
        internal const string ScalingSubNode = "scaling";
        internal const string Delete = "delete";
        internal const string AxisPosition = "axPos";
        internal const string MajorGridLines = "majorGridlines";
        internal const string MinorGridLines = "minorGridlines";
        internal const string Title = "title";
        internal const string NumberFormat = "numFmt";
        internal const string MajorTickMark = "majorTickMark";
        internal const string MinorTickMark = "minorTickMark";
        internal const string TickLabelPosition = "tickLblPos";
        internal const string ShapeProperty = "spPr";
        internal const string TextProperties = "txPr";
        internal const string CrossAxis = "crossAx";
        internal const string CrossesAt = "crossesAt";
        internal const string CrossBetween = "crossBetween";
        internal const string Auto = "auto";
        internal const string TickLabelSpacing = "tickLblSkip";
        internal const string TickMarkSpace = "tickMarkSkip";
        internal const string BaseTimeUnit = "baseTimeUnit";
        internal const string DisplayUnit = "dispUnits";
        internal const string BuiltInUnit = "builtInUnit";
        internal const string AxisUnitLabel = "dispUnitsLbl";
        internal const string Extension = "extLst";
        internal const string BodyProperties = "bodyPr";
        internal const string Paragraph = "p";
        internal const string DefaultParagraphProperties = "defRPr";
    }

    internal static class Attribute
    {
        internal const string FormatCode = "formatCode";
        internal const string SourceLinked = "sourceLinked";
        internal const string Rotation = "rot";
        internal const string Vertical = "vert";
    }

    // ST_AxPos, ST_Crosses, ST_CrossBetween, ST_TickLblPos, ST_TickMark, ST_Orientation values.
    internal static class ChartValues
    {
        internal const string AxisPositionBottom = "b";
        internal const string AxisPositionTop = "t";
        internal const string CrossesMax = "max";
        internal const string AxisBetweenCategories = "between";
        internal const string LabelPositionHigh = "high";
        internal const string LabelPositionLow = "low";
        internal const string LabelPositionNextToAxis = "nextTo";
        internal const string LabelPositionNone = "none";
        internal const string MarkTypeCross = "cross";
        internal const string MarkTypeInside = "in";
        internal const string MarkTypeNone = "none";
        internal const string MarkTypeOutside = "out";
        internal const string OrientationMaxMin = "maxMin";
    }
}
