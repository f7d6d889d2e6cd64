/*
 * Parses the cue-before value into a CueValue. The keyword none gives the none value, and a URL
 * term is passed through UrlParser and stored with the extracted text. Any other token is a parse
 * error. CreateDefault uses the none value.
 */
#region using

using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#endregion

internal class CueBeforeProperty : CssProperty<CueValue>
{
    #region Ctor

    internal CueBeforeProperty(CssTerm token, IList<CssTerm> inheritedTokens)
        : base(PropertyType.CueBefore, token, inheritedTokens)
    {
    }

    private CueBeforeProperty() { }

    #endregion

    internal CueBeforeProperty(CueValue value) : base(PropertyType.CueBefore, value)
    { }
    internal override CueValue Parse(IList<CssTerm> terms)
    {
        var cursor = new CssValueCursor(GetToken(), terms);

        // Only the cursor's current term is inspected; later terms are not checked.
        var term = cursor.Current();
        if (term.GetTokenType() == TokenType.KeywordNone)
        {
            return CueValue.CreateNone();
        }
        else if (term.GetTokenType() == TokenType.Url)
        {
            string url;
            if (new UrlParser().TryParse(term, out url))
            {
                return new CueValue(term, url);
            }
            else
            {
                // A url token that UrlParser rejects is reported against that term, while an
                // unexpected token type is reported against the whole property token.
                throw new CssParseException(term);
            }
        }
        else
        {
            throw new CssParseException(GetToken());
        }
    }

    protected override CssProperty<CueValue> CreateInstance()
    {
        return new CueBeforeProperty();
    }

    #region Static methods

    /// <summary>
    /// Returns the property with the value of none.
    /// </summary>
    public static CueBeforeProperty CreateDefault()
    {
        return new CueBeforeProperty(CueValue.CreateNone());
    }

    #endregion
}
