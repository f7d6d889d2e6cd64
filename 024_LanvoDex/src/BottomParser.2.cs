/*
 * Parses the bottom property value. DoIgnore is called on a TokenReader over the terms and the
 * reader's priority is stored, then the current token is read as either the auto keyword or a
 * length from CssExpressionParser. Anything else throws ParseException2.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Bottom handler
/// </summary>
internal class BottomParser : PropertyBase<BottomValue>
{
    internal BottomParser(CssToken defaultValue, IList<CssToken> terms)
        : base(PropertyType.Bottom, defaultValue, terms)
    {
    }

    internal BottomParser(BottomValue defaultValue)
        : base(PropertyType.Bottom, defaultValue)
    {
    }

    private BottomParser()
    {
    }

    internal override BottomValue ParseBottom(IList<CssToken> terms)
    {
        var builder = new TokenReader(GetSourceToken(), terms);
        builder.DoIgnore();
        SetPriority(builder.GetPriority());
        {
            var term = builder.Current();
            var tokenType = term.GetTokenType();
            // Auto is tested by token type before length parsing, so the keyword never reaches
            // CssExpressionParser.
            if (tokenType == TokenType.KeywordAuto)
            {
                return new BottomValue(term);
            }
            CssLength length;
            if (new CssExpressionParser().TryParse(term, out length))
            {
                return new BottomValue(term, length);
            }
            throw new ParseException2(term);
        }
    }

    protected override PropertyBase<BottomValue> CreateInstance()
    {
        return new BottomParser();
    }

    public static BottomParser DefaultInstance
    {
        get
        {
            // Each read builds a new parser around BottomValue.CreateDefault(), so callers never
            // share one default instance.
            return new BottomParser(BottomValue.CreateDefault());
        }
    }
}
