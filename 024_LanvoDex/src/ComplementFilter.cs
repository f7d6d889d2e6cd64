/// <summary>
/// Shifts a point's polar angle by 0.5 and subtracts 1 when the result exceeds 1, so 0.7 becomes
/// 0.2, then converts back to a point.
/// </summary>
internal class ComplementFilter : PointFilterBase
{
    #region Overrides
    public override Point Apply(Point point)
    {
        Polar polar = new Polar(point);
        double angle = polar.GetAngle() + 0.5;
        if (angle > 1d)
        {
            angle--;
        }
        polar.SetAngle(angle);
        return polar.ToPoint();
    }

    public override PointFilter CreateEmpty()
    {
        return new ComplementFilter();
    }
    #endregion
}
