/// <summary>
/// Transform that wraps a color in PointAdjuster, passes ahqv() plus ijd().agya() to ahqt, and
/// rebuilds the color from zog() and ahqu().
/// </summary>
internal class PointOffsetTransform : TransformBase
{
    public override ArgbColor Apply(ArgbColor color)
    {
        PointAdjuster adjuster = new PointAdjuster(color);
        adjuster.ahqt(adjuster.ahqv() + ijd().agya());
        return new ArgbColor(color.zog(), adjuster.ahqu());
    }

    protected override TransformBase CreateCopy()
    {
        return new PointOffsetTransform();
    }

    public PointOffsetTransform()
    {
    }
}
