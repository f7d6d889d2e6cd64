/*
 * Enum-backed ruby-align property, created from tokens or from a RubyAlign value, with Auto as the
 * factory default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class CssRubyAlignProperty : EnumPropertyBase<RubyAlign>
{
    internal CssRubyAlignProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.RubyAlign, token, tokens)
    {
    }

    internal CssRubyAlignProperty(RubyAlign value) : base(PropertyType.RubyAlign, value)
    {
    }

    private CssRubyAlignProperty()
    {
    }

    /// <summary>
    /// Fresh blank instance through the private constructor.
    /// </summary>
    protected override PropertyBase<StructValueNode<RubyAlign>> CreateInstance()
    {
        return new CssRubyAlignProperty();
    }

    public static CssRubyAlignProperty CreateDefaultRubyAlign()
    {
        return new CssRubyAlignProperty(RubyAlign.Auto);
    }
}
