/// <summary>
/// Adds 255 times the argument value, rounded, to the red channel and keeps alpha, green and blue
/// as they are. For example, an argument of 0.2 raises red 100 to 151.
/// </summary>
internal class RedOffsetColorFilter : ColorFilter
{
    public override Color Apply(Color color)
    {
        Color result = new Color(color.GetAlpha(), color.GetRed() + MathHelper.Round(255d * this.GetArgument().GetValue()), color.GetGreen(), color.GetBlue());
        return result;
    }

    protected override ColorFilter CreateInstance()
    {
        return new RedOffsetColorFilter();
    }
}
