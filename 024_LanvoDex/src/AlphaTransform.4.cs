/// <summary>
/// For internal usage only.
/// </summary>
internal class AlphaTransform : LayoutOperation
{
    public override ColorValue Transform(ColorValue color)
    {
        // Kind, value and extra are kept as they are, and only alpha is multiplied by the argument
        // and clamped; e.g. 0.8 times 0.5 gives 0.4.
        return new ColorValue(color.Kind(), color.Value(), color.Extra(),
            AlphaHelper.Clamp(color.Alpha() * Argument().Value()));
    }
    protected override LayoutOperation CreateInstance()
    {
        return new AlphaTransform();
    }
}
