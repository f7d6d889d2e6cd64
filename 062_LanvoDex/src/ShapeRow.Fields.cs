// The field half of 015 ShapeRow (its other half is held nowhere): the group its Shapes property returns and AddShape adds each shape to.
internal partial class ShapeRow
{
    private ChartSeriesElement uds;
}
