/*
 * Models the overflow-y property as an Overflow enum value, built either from parsed CSS tokens or
 * from a value given directly.
 */
using LanvoDex.General.Paper.Css.Model;

internal class OverflowYProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.Overflow>
{
    internal OverflowYProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowY, token, tokens)
    {
    }

    internal OverflowYProperty(LanvoDex.General.Paper.Css.Model.Overflow value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowY, value)
    {
    }

    private OverflowYProperty()
    {
    }

    /// <summary>
    /// Returns a new instance from the private parameterless constructor; this method is the only
    /// place that constructor is called.
    /// </summary>
    protected override PropertyBase<TypedValue<LanvoDex.General.Paper.Css.Model.Overflow>> CreateDefault()
    {
        return new OverflowYProperty();
    }

    /// <summary>
    /// Builds an overflow-y property already set to Visible.
    /// </summary>
    public static OverflowYProperty Visible()
    {
        return new OverflowYProperty(LanvoDex.General.Paper.Css.Model.Overflow.Visible);
    }
}
