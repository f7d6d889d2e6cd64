/// <summary>
/// Adds the operation's parameter value, scaled by 255 and converted through ColorUtils.ToInt, to a
/// pixel's alpha.
/// </summary>
internal class OpacityOperation : Operation
{
    public override Point2D Apply(Point2D point)
    {
        return new Point2D(point.GetAlpha() + ColorUtils.ToInt(255.0 * GetParameter().GetValue()), point);
    }

    protected override Operation Clone()
    {
        return new OpacityOperation();
    }
}
