/// <summary>
/// Builds a BoxOffsetCalculator from the color, multiplies its source by the modifier's fraction,
/// and rebuilds the color from Channel0 and the result.
/// </summary>
internal class ScaleTransform2 : BoxModifier
{
    public override ArgbColor Apply(ArgbColor color)
    {
        BoxOffsetCalculator converted = new BoxOffsetCalculator(color);
        converted.SetResult(converted.Source() * this.GetValue().AsFraction());
        return new ArgbColor(color.Channel0(), converted.Result());
    }

    protected override BoxModifier CreateInstance()
    {
        return new ScaleTransform2();
    }
}
