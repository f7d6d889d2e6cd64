/*
 * Models a break-inside declaration whose value is a single Break keyword, built either from
 * parsed tokens or directly from an enum value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

//http://dev.w3.org/csswg/css3-multicol/#break-inside
/// <summary>
/// Initial: auto
/// </summary>
internal class BreakInsideProperty : KeywordProperty<Break>
{
    internal BreakInsideProperty(
        TokenReader sourceToken,
        IList<TokenReader> tokens
        )
        : base(PropertyType.BreakInside, sourceToken, tokens)
    { }

    internal BreakInsideProperty(Break value)
        : base(PropertyType.BreakInside, value)
    { }

    private BreakInsideProperty()
    { }

    protected override TypedProperty<KeywordValue<Break>> CreateEmpty()
    {
        return new BreakInsideProperty();
    }

    /// <summary>
    /// Builds the auto value from the enum directly, with no tokens to parse.
    /// </summary>
    public static BreakInsideProperty CreateAuto()
    {
        return new BreakInsideProperty(Break.Auto);
    }
}
