/// <summary>
/// Color filter which shifts the brightness of a color.
/// </summary>
internal class BrightnessFilter : sprᶅ
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public BrightnessFilter()
    {
    }

    #region Filter Members

    /// <summary>
    /// Applies the filter to the specified color.
    /// </summary>
    /// <param name="rgb">The color.</param>
    /// <returns>The filtered color.</returns>
    public override ColorValue Apply(ColorValue rgb)
    {
        sprὤ color = new sprὤ(rgb);
        color.ᜂ(color.ᜃ() + ᜂ().ᜁ());
        return new ColorValue(rgb.ᜁ(), color.ᜀ());
    }

    /// <summary>
    /// Creates a deep copy of current instance.
    /// </summary>
    /// <returns>Instance, which is deep copy of current instance.</returns>
    protected override sprᶅ Duplicate()
    {
        return new BrightnessFilter();
    }

    #endregion
}
