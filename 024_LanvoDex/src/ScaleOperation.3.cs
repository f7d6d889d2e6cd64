/// <summary>
/// Scales the saturation of a color by the operation's value.
/// </summary>
internal class ScaleOperation : ColorOperation
{
    /// <summary>
    /// Applies the scale to the color.
    /// </summary>
    /// <param name="color"> Source color.</param>
    /// <returns> Scaled color.</returns>
    public override ColorValue Apply(ColorValue color)
    {
        ColorComponents components = new ColorComponents(color);
        components.Saturation = components.Saturation * Parameter.Value;
        return new ColorValue(color.Kind, components.Color);
    }

    /// <summary>
    /// Creates a new operation of this kind.
    /// </summary>
    /// <returns> New operation.</returns>
    protected override ColorOperation CreateNew()
    {
        return new ScaleOperation();
    }
}
