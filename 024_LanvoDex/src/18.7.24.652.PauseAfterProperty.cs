/*
 * Parses pause-after as a length from the token returned by CssExpressionParser.GetToken. The
 * result is wrapped in a CssValue4. A token that CssLengthParser rejects throws
 * CssParseException2. The initial value is zero with the Number unit on an empty token.
 * CreateEmpty returns a bare instance.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

#pragma warning disable 108

internal class PauseAfterProperty : CssPropertyBase2<CssValue4>
{
    #region Constructors

    internal PauseAfterProperty(CssToken textSnapshot, IList<CssToken> valueTokens)
        : base(PropertyType.PauseAfter, textSnapshot, valueTokens)
    { }

    private PauseAfterProperty()
    { }

    internal PauseAfterProperty(CssValue4 value)
        : base(PropertyType.PauseAfter, value)
    { }

    #endregion

    #region Protected Methods

    /// <summary>
    /// GetToken is called up to three times: to parse, to build the value, and to report an error.
    /// The result therefore depends on GetToken returning the same token on each call.
    /// </summary>
    internal override CssValue4 Parse(IList<CssToken> valueTokens)
    {
        CssExpressionParser tokenStream = new CssExpressionParser(GetNameToken(), valueTokens);

        CssLength result;

        if (new CssLengthParser(true).TryParse(tokenStream.GetToken(), out result))
        {
            return new CssValue4(tokenStream.GetToken(), result);
        }
        else
        {
            throw new CssParseException2(tokenStream.GetToken());
        }
    }

    protected override CssPropertyBase2<CssValue4> CreateEmpty()
    {
        return new PauseAfterProperty();
    }

    #endregion

    #region Static Methods

    public static PauseAfterProperty CreateInitial()
    {
        // Zero uses the Number unit and an empty token because there is no source text for an
        // initial value.
        return new PauseAfterProperty(new CssValue4(CssToken.GetEmpty(), new CssLength(0f, CssUnitType.Number)));
    }

    #endregion
}
