/// <summary>
/// Holds mutable layout settings with defaults: no offset, unit scale on both axes, visible, an
/// empty weights array, and -1 for the start index, end index and threshold.
/// </summary>
internal class LayoutOptions2
{
    internal float OffsetX;
    internal float OffsetY;
    internal AlignmentMode Alignment = AlignmentMode.aaoa;
    internal bool IsVisible = true;
    internal int StartIndex = -1;
    internal int EndIndex = -1;
    internal float[] Weights = new float[0];
    internal float Threshold = -1f;
    internal float ScaleX = 1;
    internal float ScaleY = 1;
    public LayoutOptions2()
    {
    }
}
