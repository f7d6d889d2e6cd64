/*
 * Models ruby-align as a single RubyAlign keyword, built from parsed tokens or directly from an
 * enum value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

//http://dev.w3.org/csswg/css3-ruby/
/// <summary>
/// Initial: auto
/// </summary>
internal class RubyAlignProperty : KeywordProperty<RubyAlign>
{
    internal RubyAlignProperty(
        TokenReader sourceToken,
        IList<TokenReader> tokens
        )
        : base(PropertyType.RubyAlign, sourceToken, tokens)
    { }

    internal RubyAlignProperty(RubyAlign value)
        : base(PropertyType.RubyAlign, value)
    { }

    private RubyAlignProperty()
    { }

    protected override TypedProperty<KeywordValue<RubyAlign>> CreateEmpty()
    {
        return new RubyAlignProperty();
    }

    /// <summary>
    /// Supplies the auto keyword as a prebuilt value from the enum, matching the initial value
    /// noted above.
    /// </summary>
    public static RubyAlignProperty CreateAuto()
    {
        return new RubyAlignProperty(RubyAlign.Auto);
    }
}
