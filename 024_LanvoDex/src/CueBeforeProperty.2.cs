/*
 * Parses cue-before from its tokens into a CueValue. The keyword none yields CueValue.CreateNone,
 * a URL token yields a value holding the text that UrlParser extracts, and anything else throws.
 * CreateInitial also uses the none value.
 */
using System.Collections.Generic;

/// <summary>
///  	CueBefore
/// </summary>
internal class CueBeforeProperty : PropertyBase2<CueValue>
{
    internal CueBeforeProperty(CssToken nameToken, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore, nameToken, tokens)
    {
    }

    private CueBeforeProperty()
    {
    }
    
    internal CueBeforeProperty(CueValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore, value)
    {
    }
    
    internal override CueValue ParseValue(IList<CssToken> tokens)
    {
        ValueReader reader = new ValueReader(GetNameToken(), tokens);
        // Only the reader's current token is examined, so any tokens after it are not checked
        // here.
        CssToken tokenItem = reader.Current();

        if (tokenItem.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            return CueValue.CreateNone();
        }
        else if (tokenItem.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Url)
        {
            string text;
            if (new UrlParser().TryParse(tokenItem, out text))
            {
                return new CueValue(tokenItem, text);
            }

            // A URL token whose text UrlParser rejects is reported against that token, whereas an
            // unexpected token type is reported against the property name below.
            throw new CssParseException(tokenItem);
        }
        else
        {
            throw new CssParseException(GetNameToken());
        }
    }
    
    protected override PropertyBase2<CueValue> CreateDefault()
    {
        return new CueBeforeProperty();
    }
    
    public static CueBeforeProperty CreateInitial()
    {
        return new CueBeforeProperty(CueValue.CreateNone());
    }
}
