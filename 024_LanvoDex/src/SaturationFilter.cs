/// <summary>
/// Color filter which scales the saturation of a color.
/// </summary>
internal class SaturationFilter : sprᶅ
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public SaturationFilter()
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
        color.ᜀ(color.ᜂ() * ᜂ().ᜁ());
        return new ColorValue(rgb.ᜁ(), color.ᜀ());
    }

    /// <summary>
    /// Creates a deep copy of current instance.
    /// </summary>
    /// <returns>Instance, which is deep copy of current instance.</returns>
    protected override sprᶅ Duplicate()
    {
        return new SaturationFilter();
    }

    #endregion
}
