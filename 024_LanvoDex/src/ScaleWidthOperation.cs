/// <summary>
/// Scales a bounds' width by the factor and rounds it with NumberHelper, leaving position and
/// height unchanged.
/// </summary>
internal class ScaleWidthOperation : Operation
{
    public override Bounds Scale(Bounds bounds)
    {
        return new Bounds(bounds.GetX(), bounds.GetY(), NumberHelper.Round(bounds.GetWidth() * GetFactor().GetValue()), bounds.GetHeight());
    }

    protected override Operation CreateInstance()
    {
        return new ScaleWidthOperation();
    }
}
