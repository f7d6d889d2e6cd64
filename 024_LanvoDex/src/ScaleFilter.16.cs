/// <summary>
/// Multiplies only Z by the settings factor and passes it through Scaling.Scale, keeping X, Y and W
/// unchanged.
/// </summary>
internal class ScaleFilter : FilterBase
{
    #region Overrides
    public override Point Apply(Point point)
    {
        return new Point(point.GetX(), point.GetY(), Scaling.Scale(point.GetZ() * GetSettings().GetFactor()), point.GetW());
    }

    protected override FilterBase CreateEmpty()
    {
        return new ScaleFilter();
    }
    #endregion
}
