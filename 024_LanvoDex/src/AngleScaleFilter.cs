/// <summary>
/// Multiplies a position's angle by the filter parameter's value and normalizes it, keeping X, Y
/// and scale unchanged.
/// </summary>
internal class AngleScaleFilter : RegionFilter
{
    public override Position Apply(Position A_0)
    {
        // For example, angle 30 with parameter value 2 becomes Normalize(60).
        return new Position(A_0.GetX(), AngleHelper.Normalize(A_0.GetAngle() * GetParameter().GetValue()), A_0.GetY(), A_0.GetScale());
    }

    protected override RegionFilter Clone()
    {
        return new AngleScaleFilter();
    }
}
