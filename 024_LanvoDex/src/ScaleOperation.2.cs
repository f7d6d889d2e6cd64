/// <summary>
/// Splits the color into ColorComponents, multiplies the scale by the argument, and rebuilds the
/// color, keeping the original first component alongside the result.
/// </summary>
internal class ScaleOperation : ColorOperation
{
    public override ColorValue Transform(ColorValue color)
    {
        ColorComponents components = new ColorComponents(color);
        components.SetScale(components.GetScale() * GetArgument().GetValue());
        return new ColorValue(color.GetFirst(), components.ToColor());
    }

    protected override ColorOperation CreateInstance()
    {
        return new ScaleOperation();
    }
}
