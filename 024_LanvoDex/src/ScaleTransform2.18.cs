/// <summary>
/// Color filter that scales only the red channel by the parameter value and clamps the result
/// through ClampChannel.
/// </summary>
internal class ScaleTransform2 : ColorFilter2
{
    public override ArgbColor Transform(ArgbColor color)
    {
        return new ArgbColor(color.GetAlpha(), MathUtil.ClampChannel(color.GetRed() * GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
    }

    protected override ColorFilter2 Create()
    {
        return new ScaleTransform2();
    }

    public ScaleTransform2() : base()
    {
    }
}
