/// <summary>
/// Shifts the hue of a color by the operation's value.
/// </summary>
internal class ShiftOperation : ColorOperation
{
    /// <summary>
    /// Applies the shift to the color.
    /// </summary>
    /// <param name="color"> Source color.</param>
    /// <returns> Shifted color.</returns>
    public override ColorValue Apply(ColorValue color)
    {
        ColorComponents components = new ColorComponents(color);
        components.Hue = components.Hue + Parameter.Value;
        return new ColorValue(color.Kind, components.Color);
    }

    /// <summary>
    /// Creates a new operation of this kind.
    /// </summary>
    /// <returns> New operation.</returns>
    protected override ColorOperation CreateNew()
    {
        return new ShiftOperation();
    }
}
