/// <summary>
/// CSS visibility property. EnumProperty handles parsing and storage for the Visibility enum under
/// PropertyType.Visibility, and the property can be built from tokens or from a value.
/// CreateVisible gives a property already set to Visible.
/// </summary>
internal class VisibilityProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.Visibility>
{
    internal VisibilityProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Visibility, token, tokens)
    {
    }

    internal VisibilityProperty(LanvoDex.General.Paper.Css.Model.Visibility value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Visibility, value)
    {
    }

    private VisibilityProperty()
    {
    }

    /// <summary>
    /// Gives the base class an empty instance from the private constructor.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.Visibility>> CreateInstance()
    {
        return new VisibilityProperty();
    }

    public static VisibilityProperty CreateVisible()
    {
        return new VisibilityProperty(LanvoDex.General.Paper.Css.Model.Visibility.Visible);
    }
}
