/*
 * Holds the ruby-align property as a RubyAlign value, parsed from terms or given directly.
 * CreateEmpty returns a blank instance, and CreateAuto builds one set to Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyAlignProperty : CssProperty<RubyAlign>
{
    internal RubyAlignProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.RubyAlign, term, terms)
    {
    }

    internal RubyAlignProperty(RubyAlign value) : base(PropertyType.RubyAlign, value)
    {
    }

    private RubyAlignProperty()
    {
    }

    protected override CssPropertyBase<EnumValue<RubyAlign>> CreateEmpty()
    {
        return new RubyAlignProperty();
    }

    public static RubyAlignProperty CreateAuto()
    {
        return new RubyAlignProperty(RubyAlign.Auto);
    }
}
