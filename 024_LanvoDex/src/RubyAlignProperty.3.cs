/*
 * Represents the ruby-align property over the RubyAlign enum. Parsing comes from CssEnumProperty;
 * this class adds the property type, a bare CreateDefault instance and a Default of Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RubyAlignProperty
    : CssEnumProperty<RubyAlign>
{
    internal RubyAlignProperty(CssTerm tokenValue, IList<CssTerm> values)
        : base(PropertyType.RubyAlign, tokenValue, values)
    {
    }

    internal RubyAlignProperty(RubyAlign position)
        : base(PropertyType.RubyAlign, position)
    {
    }

    private RubyAlignProperty()
        : base()
    {
    }

    protected override CssProperty<CssEnumValue<RubyAlign>> CreateDefault()
    {
        return new RubyAlignProperty();
    }

    public static RubyAlignProperty Default
    {
        // A new instance is built on each read.
        get { return new RubyAlignProperty(RubyAlign.Auto); }
    }
}
