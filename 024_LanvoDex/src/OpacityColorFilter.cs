/// <summary>
/// Builds a new Color from the input color and 255 times the argument value, rounded; an argument
/// of 0.2 gives 51.
/// </summary>
internal class OpacityColorFilter : ColorFilter
{
    public override Color Apply(Color color)
    {
        return new Color(MathHelper.Round(255d * this.GetArgument().GetValue()), color);
    }

    protected override ColorFilter CreateInstance()
    {
        return new OpacityColorFilter();
    }
}
