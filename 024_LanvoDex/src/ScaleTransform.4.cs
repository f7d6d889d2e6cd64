/// <summary>
/// For internal usage only.
/// </summary>
internal class ScaleTransform : LayoutOperation
{
    public override ColorValue Transform(ColorValue color)
    {
        OffsetState state = new OffsetState(color);
        // The offset read from the color is multiplied by the argument, and a color of the same
        // kind is built from the result; e.g. 0.2 times 3 gives 0.6.
        state.SetOffset(state.Offset() * Argument().Value());
        return new ColorValue(color.Kind(), state.Result());
    }
    protected override LayoutOperation CreateInstance()
    {
        return new ScaleTransform();
    }
}
