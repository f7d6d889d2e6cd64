/*
 * Models the hyphens property as one Hyphens keyword, parsed from tokens or set from an enum
 * value; FromManual supplies the manual keyword.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

//http://dev.w3.org/csswg/css3-text/#layout
internal class HyphensProperty : KeywordProperty<Hyphens>
{
    internal HyphensProperty(
        TokenReader sourceToken,
        IList<TokenReader> tokens
        )
        : base(PropertyType.Hyphens, sourceToken, tokens)
    { }

    internal HyphensProperty(Hyphens value)
        : base(PropertyType.Hyphens, value)
    { }

    private HyphensProperty()
    { }

    protected override TypedProperty<KeywordValue<Hyphens>> CreateEmpty()
    {
        return new HyphensProperty();
    }

    /// <summary>
    /// Builds the manual value straight from the enum, without parsing tokens.
    /// </summary>
    public static HyphensProperty FromManual()
    {
        return new HyphensProperty(Hyphens.Manual);
    }
}
