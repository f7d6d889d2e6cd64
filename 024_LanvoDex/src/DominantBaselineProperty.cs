/// <summary>
/// Enum-valued dominant-baseline property whose token parsing is left to the StructCssProperty
/// base. This class supplies the property type, a value constructor, a bare default instance for
/// CreateDefault, and CreateAuto, which returns the Auto value.
/// </summary>
internal class DominantBaselineProperty : StructCssProperty<LanvoDex.General.Paper.Css.Model.DominantBaseline>
{
    internal DominantBaselineProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.DominantBaseline, nameToken, valueTokens)
    {

    }

    /// <summary>
    /// Builds the property directly from an enum value, with no tokens involved.
    /// </summary>
    internal DominantBaselineProperty(LanvoDex.General.Paper.Css.Model.DominantBaseline value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.DominantBaseline, value)
    {

    }

    private DominantBaselineProperty()
    {
    }
    protected override TypedCssProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.DominantBaseline>> CreateDefault()
    {
        return new DominantBaselineProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static DominantBaselineProperty CreateAuto()
    {
        return new DominantBaselineProperty(LanvoDex.General.Paper.Css.Model.DominantBaseline.Auto);
    }
}
