/*
 * Represents the ruby-position CSS property as a typed property holding a RubyPosition value,
 * built either from a parsed term with its term list or directly from an enum value.
 */
using System.Collections.Generic;

internal class RubyPositionProperty : CssProperty2<LanvoDex.General.Paper.Css.Model.RubyPosition>
{
    internal RubyPositionProperty(CssTerm value, IList<CssTerm> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, value, values)
    {
    }

    internal RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, value)
    {
    }

    private RubyPositionProperty()
    {
    }

    /// <summary>
    /// Returns a new instance with no value set, made through the private constructor.
    /// </summary>
    protected override CssProperty3<CssValue2<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateDefault()
    {
        return new RubyPositionProperty();
    }

    public static RubyPositionProperty CreateBefore()
    {
        return new RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition.Before);
    }

}
