/// <summary>
/// Scales the Level component of a color by Parameter.Value while keeping its alpha, so a level of
/// 0.8 with a value of 0.5 gives 0.4; Clone builds a new instance through the parameterless
/// constructor.
/// </summary>
internal class TransformOperation : ColorEffect
{
    public TransformOperation()
    {
    }

    public override ColorValue Transform(ColorValue color)
    {
        ColorComponents components = new ColorComponents(color);
        components.Level = components.Level * Parameter.Value;
        return new ColorValue(color.Alpha, components.ToColor());
    }

    protected override ColorEffect Clone()
    {
        return new TransformOperation();
    }
}
