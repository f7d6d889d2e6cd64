// The 2D cartesian chart plane (015 CartesianPlaneRenderer) with the bar-spacing step its 024 callers cast to it for (ChartRenderer series lines, TrendlineRenderer moving average), as the 024 rendering of the plane computed it.
internal partial class CartesianPlaneRenderer
{
    internal float ComputeSpacing(int count, int gapWidth, int overlap)
    {
        float step = IsCategoryHorizontal ? GetContentHorzAxisLabelsOffsetFactor() : GetContentVertAxisLabelsOffsetFactor();
        return step / (count + gapWidth / 100f - overlap / 100f * (count - 1));
    }
}
