/// <summary>
/// Represents the MaxWidth property type with a CssValue payload, built either from parsed
/// component values or from an existing value, with the type tag always passed to PropertyBase.
/// </summary>
internal class MaxWidthProperty : PropertyBase<CssValue>
{
    // Methods
    internal MaxWidthProperty(ComponentValue component, System.Collections.Generic.IList<ComponentValue> components)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, component, components)
    {
    }

    internal MaxWidthProperty(CssValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, value)
    {
    }

    private MaxWidthProperty()
    {
    }

    /// <summary>
    /// Returns an instance made by the parameterless constructor, which passes no property type or
    /// value to the base.
    /// </summary>
    protected override PropertyBase<CssValue> CreateInstance()
    {
        return new MaxWidthProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MaxWidthProperty CreateDefault()
    {
        // The default value is whatever CssValue.wpy returns.
        return new MaxWidthProperty(CssValue.wpy());
    }
}
