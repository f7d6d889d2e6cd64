/*
 * Parses the top border width property into a BorderWidthValue from a single token, which may be a
 * thin, medium or thick keyword or a length. ParseValue reads the tokens through CssValueParser
 * and records the important flag before it examines the token. CreateParser gives a blank
 * instance, and DefaultInstance gives one that holds the default width.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the style rule property for width of a border.
/// </summary>
internal class BorderTopWidthPropertyParser : CssPropertyBase<BorderWidthValue>
{
    internal BorderTopWidthPropertyParser(CssToken2 parent, IList<CssToken2> values) :
        base(PropertyType.BorderTopWidth, parent, values)
    {
    }

    internal BorderTopWidthPropertyParser(BorderWidthValue value) :
        base(PropertyType.BorderTopWidth, value)
    {
    }

    private BorderTopWidthPropertyParser() { }

    internal override BorderWidthValue ParseValue(IList<CssToken2> values)
    {
        var parser = new CssValueParser(GetOwner(), values);
        parser.EnsureSingle();
        SetImportant(parser.IsImportant());
        var single = parser.GetSingle();
        var type = single.TokenType();

        // Keyword tokens go to the BorderWidth resolver and every other token type goes to the
        // number parser. Both paths throw CssSyntaxException when they fail, so ParseValue never
        // returns null.
        switch (type)
        {
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium:
                BorderWidth width;
                if (new StructResolver<BorderWidth>().TryParse(single, out width))
                {
                    return new BorderWidthValue(single, width);
                }

                // A keyword token that the resolver cannot map fails here and is not retried as a
                // length.
                throw new CssSyntaxException(single);
            default:
                CssLength3 length;
                if (new NumberValueParser().TryParse(single, out length))
                {
                    return new BorderWidthValue(single, length);
                }

                throw new CssSyntaxException(single);
        }
    }

    protected override CssPropertyBase<BorderWidthValue> CreateParser()
    {
        return new BorderTopWidthPropertyParser();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderTopWidthPropertyParser DefaultInstance()
    {
        return new BorderTopWidthPropertyParser(BorderWidthValue.CreateDefault());
    }
}
