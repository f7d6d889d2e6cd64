/*
 * Models the CSS ruby-align property as an enum-valued property, built from parsed terms or a
 * direct RubyAlign value, with a shortcut for Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyAlignProperty : EnumProperty<RubyAlign>
{
    internal RubyAlignProperty(CssTerm parser, IList<CssTerm> values) : base(PropertyType.RubyAlign, parser, values)
    {
    }

    internal RubyAlignProperty(RubyAlign value) : base(PropertyType.RubyAlign, value)
    {
    }

    private RubyAlignProperty()
    {
    }

    /// <summary>
    /// Builds the blank instance through the private constructor, so the result stays a
    /// RubyAlignProperty.
    /// </summary>
    protected override CssProperty<CssValue2<RubyAlign>> CreateEmptyInstance()
    {
        return new RubyAlignProperty();
    }

    public static RubyAlignProperty Auto()
    {
        return new RubyAlignProperty(RubyAlign.Auto);
    }
}
