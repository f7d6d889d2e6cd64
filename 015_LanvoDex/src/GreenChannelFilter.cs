/// <summary>
/// Defines a css color function that sets the green channel.
/// </summary>
internal class GreenChannelFilter : ColorFilter
{
    public override Color Apply(Color color)
    {
        return new Color(color.GetRed(), ColorMath.ToByte(255 * this.GetArgument().GetValue()), color.GetBlue(), color.GetAlpha());
    }

    protected override ColorFilter Clone()
    {
        return new GreenChannelFilter();
    }
}
