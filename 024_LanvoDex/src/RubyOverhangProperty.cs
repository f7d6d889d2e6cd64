/*
 * Binds ruby-overhang to the RubyOverhang keywords and reuses the keyword parsing and clone logic
 * of the base classes.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class RubyOverhangProperty : KeywordProperty<RubyOverhang>
{
    internal RubyOverhangProperty(TokenReader originUsingCss, IList<TokenReader> values)
        : base(PropertyType.RubyOverhang, originUsingCss, values) { }

    internal RubyOverhangProperty(RubyOverhang value)
        : base(PropertyType.RubyOverhang, value) { }

    private RubyOverhangProperty() : base() { }

    protected override TypedProperty<KeywordValue<RubyOverhang>> CreateEmpty()
    {
        return new RubyOverhangProperty();
    }

    /// <summary>
    /// Each call builds a new property set to None, whose source token is empty.
    /// </summary>
    public static RubyOverhangProperty Default()
    {
        return new RubyOverhangProperty(RubyOverhang.None);
    }
}
