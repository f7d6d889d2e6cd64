/*
 * Parses the cue-before declaration, accepting either the none keyword or a url token;
 * CreateDefault starts from the none cue and CreateEmpty gives the base a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CueBeforeProperty : PropertyBase<CueValue>
{
    #region Constructor

    private CueBeforeProperty()
    {
    }

    internal CueBeforeProperty(CssToken owner, IList<CssToken> tokens)
        : base(PropertyType.CueBefore, owner, tokens)
    {
    }

    internal CueBeforeProperty(CueValue cue)
        : base(PropertyType.CueBefore, cue)
    {
    }

    #endregion

    /// <summary>
    /// Only the first value is inspected: none returns the shared NoneValue, a url is unwrapped by
    /// UrlTokenMatcher into its address, and anything else throws, naming the owner token for a
    /// wrong type and the url token itself when the matcher rejects it.
    /// </summary>
    internal override CueValue Parse(IList<CssToken> tokens)
    {
        var parser = new ValueReader(GetOwner(), tokens);
        var token = parser.FirstValue;
        if (TokenType.KeywordNone == token.Type)
        {
            return CueValue.NoneValue;
        }
        if (TokenType.Url != token.Type)
        {
            throw new CssUnexpectedTokenException(GetOwner());
        }
        string uri;
        if (new UrlTokenMatcher().TryParse(token, out uri))
        {
            return new CueValue(token, uri);
        }
        throw new CssUnexpectedTokenException(token);
    }

    protected override PropertyBase<CueValue> CreateEmpty()
    {
        return new CueBeforeProperty();
    }

    public static CueBeforeProperty CreateDefault
    {
        get { return new CueBeforeProperty(CueValue.NoneValue); }
    }
}
