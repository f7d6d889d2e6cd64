/// <summary>
/// Shifts a colour's level by the effect argument through BoxAdjuster, keeping the original alpha;
/// Create supplies fresh instances.
/// </summary>
class BoxTransformer : ColorEffect
{
    public override ArgbColor Transform(ArgbColor color)
    {
        BoxAdjuster adjuster = new BoxAdjuster(color);
        adjuster.SetLevel(adjuster.GetLevel() + GetArgument().GetValue());
        return new ArgbColor(color.GetAlpha(), adjuster.ToColor());
    }

    protected override ColorEffect Create()
    {
        return new BoxTransformer();
    }
}
