/// <summary>
/// Defines a class for css color function alpha.
/// </summary>
internal class AlphaChannelFilter : ColorFilter
{
    public override Color Apply(Color color)
    {
        return new Color(color.GetRed(), color.GetGreen(), color.GetBlue(), ColorMath.ToByte(255 * this.GetArgument().GetValue()));
    }

    protected override ColorFilter Clone()
    {
        return new AlphaChannelFilter();
    }
}
