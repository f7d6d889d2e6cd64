/*
 * Holds an outline-width declaration as a BorderWidthValue. Parse reads the priority, then accepts
 * one of the thin, medium and thick keywords resolved to a BorderWidth, or a length the number
 * parser can read. Anything else raises a syntax error naming the value token. The default is
 * medium.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OutlineWidthValue : CssPropertyBase<BorderWidthValue>
{
    internal OutlineWidthValue(CssToken2 name, IList<CssToken2> tokens)
        : base(PropertyType.OutlineWidth, name, tokens)
    {
    }

    internal OutlineWidthValue(BorderWidthValue value)
        : base(PropertyType.OutlineWidth, value)
    {
    }

    private OutlineWidthValue()
    {
    }

    internal override BorderWidthValue Parse(IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(NameToken, tokens);
        parser.ReadPriority();
        IsImportant = parser.IsImportant;
        CssToken2 token = parser.ValueToken;
        TokenType type = token.Type;
        // Keywords are tested by token type first; a keyword token that still fails to resolve to
        // a BorderWidth is a syntax error rather than being tried as a length.
        if (type == TokenType.KeywordThin || type == TokenType.KeywordThick || type == TokenType.KeywordMedium)
        {
            BorderWidth width;
            if (new StructResolver<BorderWidth>().TryParse(token, out width))
            {
                return new BorderWidthValue(token, width);
            }
            throw new CssSyntaxException(token);
        }
        // Non-keyword tokens, such as 2px, must parse as a length.
        CssLength3 length;
        if (new NumberValueParser().TryParse(token, out length))
        {
            return new BorderWidthValue(token, length);
        }
        throw new CssSyntaxException(token);
    }

    protected override CssPropertyBase<BorderWidthValue> CreateEmpty()
    {
        return new OutlineWidthValue();
    }

    public static OutlineWidthValue CreateDefault()
    {
        // The default has no source text, so it carries the empty token with the medium width.
        return new OutlineWidthValue(new BorderWidthValue(CssToken2.Empty, BorderWidth.Medium));
    }
}
