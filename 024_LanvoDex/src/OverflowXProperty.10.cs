/*
 * Holds the overflow-x property as an Overflow enumeration value, built from parsed CSS terms or
 * from an enum value directly.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class OverflowXProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.Overflow>
{
    internal OverflowXProperty(CssTerm value, IList<CssTerm> vals)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, value, vals)
    {
    }

    internal OverflowXProperty(LanvoDex.General.Paper.Css.Model.Overflow value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, value)
    {
    }

    private OverflowXProperty()
    {
    }

    /// <summary>
    /// The default rule is a new instance from the parameterless constructor, which passes no
    /// property type, value or terms.
    /// </summary>
    protected override CssPropertyBase<PropertyValue<LanvoDex.General.Paper.Css.Model.Overflow>> GetDefaultRule()
    {
        return new OverflowXProperty();
    }

    /// <summary>
    /// Shortcut for an instance already holding Overflow.Visible.
    /// </summary>
    public static OverflowXProperty CreateVisible()
    {
        return new OverflowXProperty(LanvoDex.General.Paper.Css.Model.Overflow.Visible);
    }
}
