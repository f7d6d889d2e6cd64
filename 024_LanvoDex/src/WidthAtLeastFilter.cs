/// <summary>
/// Reports true when the threshold value is greater than or equal to the box's content width.
/// </summary>
internal class WidthAtLeastFilter : SizeComparerBase {
    public WidthAtLeastFilter(ValueSource feature, ValueSource value) : base(feature, value) { }

    public override bool IsWideEnough(RenderBox box) { return Threshold().Value() >= box.ContentBounds().Width; }
}
