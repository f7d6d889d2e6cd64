/*
 * Represents the ruby-overhang CSS property as an enum-valued property, built from tokens or from
 * a RubyOverhang value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class RubyOverhangProperty : CssEnumProperty<RubyOverhang>
{
    internal RubyOverhangProperty(TokenReader reader, IList<TokenReader> values)
        : base(PropertyType.RubyOverhang, reader, values)
    {

    }

    internal RubyOverhangProperty(RubyOverhang value)
        : base(PropertyType.RubyOverhang, value)
    {
    }

    private RubyOverhangProperty()
    {

    }

    protected override ValueProperty<CssValue3<RubyOverhang>> CreateInstance()
    {
        return new RubyOverhangProperty();
    }

    /// <summary>
    /// Returns a new instance set to RubyOverhang.None on each access, so no instance is shared
    /// between callers.
    /// </summary>
    public static RubyOverhangProperty Default
    {
        get { return new RubyOverhangProperty(RubyOverhang.None); }
    }
}
