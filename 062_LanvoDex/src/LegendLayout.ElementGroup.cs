// The legend's element group (015 LegendLayout: made in the constructor, placed by BuildShapes, holds the background and the entry rows), the field its members name and no half declares.
internal partial class LegendLayout
{
    private ChartSeriesElement alkn;
}

// The data label's element group (015 LabelLayout: set by the constructor from its group argument, placed by Arrange*, attached to the current shape), the field its members name and no half declares.
internal partial class LabelLayout
{
    private ChartSeriesElement allq;
}
