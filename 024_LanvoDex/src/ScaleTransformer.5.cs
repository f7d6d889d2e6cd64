/// <summary>
/// Multiplies only the width of a bounds by the parameters' factor and rounds it; X, Y and height
/// pass through unchanged.
/// </summary>
internal class ScaleTransformer : FilterBase
{
    public override Bounds Apply(Bounds bounds)
    {
        // Arguments go X, width, Y, height, so width 10 with factor 1.5 becomes 15.
        return new Bounds(bounds.GetX(), MathUtil.Round(bounds.GetWidth() * this.GetParameters().GetFactor()), bounds.GetY(), bounds.GetHeight());
    }

    protected override FilterBase Clone()
    {
        return new ScaleTransformer();
    }
}
