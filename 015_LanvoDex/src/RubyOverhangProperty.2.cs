/*
 * Represents the RubyOverhang property as an enum-valued property whose value type is
 * EnumPropertyValue<RubyOverhang>; Default builds one holding RubyOverhang.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css;

internal class RubyOverhangProperty : EnumProperty<RubyOverhang>
{
    internal RubyOverhangProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.RubyOverhang, token, tokens)
    {
    }

    internal RubyOverhangProperty(RubyOverhang value)
        : base(PropertyType.RubyOverhang, value)
    {

    }

    /// <summary>
    /// Used only by CreateInstance, which gives Clone an empty object to copy the value and base
    /// fields into.
    /// </summary>
    private RubyOverhangProperty()
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<RubyOverhang>> CreateInstance()
    {
        return new RubyOverhangProperty();
    }

    /// <summary>
    /// Returns an instance of this attribute class with the default value.
    /// </summary>
    /// <returns></returns>
    public static RubyOverhangProperty Default()
    {
        return new RubyOverhangProperty(RubyOverhang.None);
    }

}
