/*
 * Wraps a RubyOverhang value as a CSS property of type PropertyType.RubyOverhang, built from
 * parsed terms or a direct value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyOverhangProperty : CssProperty<RubyOverhang>
{
    internal RubyOverhangProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.RubyOverhang, term, terms)
    {
    }

    internal RubyOverhangProperty(RubyOverhang value) : base(PropertyType.RubyOverhang, value)
    {
    }

    private RubyOverhangProperty()
    {
    }

    /// <summary>
    /// Builds the instance with the private constructor, which passes no type or value to the base.
    /// </summary>
    protected override CssPropertyGeneric<CssValue<RubyOverhang>> CreateEmpty()
    {
        return new RubyOverhangProperty();
    }

    public static RubyOverhangProperty CreateNone()
    {
        return new RubyOverhangProperty(RubyOverhang.None);
    }
}
