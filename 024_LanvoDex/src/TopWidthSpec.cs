/*
 * Parses the border-top-width value. DoIgnore is called on a DeclarationValues reader and its
 * priority is stored. The current token is then read as a thin, thick or medium keyword through
 * StructValueReader<BorderWidth>, or else as a length through CssExpressionParser. Failure on
 * either path throws ParseException2. The constructors bind PropertyType.BorderTopWidth, and
 * CreateInstance returns a blank parser.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Border width handler
/// </summary>
internal class TopWidthSpec : PropertyBase<BorderWidthValue>
{
    internal TopWidthSpec(CssToken defaultValue, IList<CssToken> terms)
        : base(PropertyType.BorderTopWidth, defaultValue, terms)
    {
    }

    internal TopWidthSpec(BorderWidthValue defaultValue)
        : base(PropertyType.BorderTopWidth, defaultValue)
    {
    }

    private TopWidthSpec()
    {
    }

    internal override BorderWidthValue ParseBorderTopWidth(IList<CssToken> terms)
    {
        var builder = new DeclarationValues(GetSourceToken(), terms);
        builder.DoIgnore();
        SetPriority(builder.GetPriority());
        {
            var term = builder.Current();
            var tokenType = term.GetTokenType();
            // The three width keywords are chosen by token type. A keyword the reader cannot map
            // throws here instead of being retried as a length.
            switch (tokenType)
            {
                case TokenType.KeywordThin:
                case TokenType.KeywordThick:
                case TokenType.KeywordMedium:
                    BorderWidth width;
                    if (new StructValueReader<BorderWidth>().TryParse(term, out width))
                    {
                        return new BorderWidthValue(term, width);
                    }
                    throw new ParseException2(term);
            }
            CssLength length;
            // Every token other than the three keywords must parse as a length, or the token is
            // reported as the error.
            if (new CssExpressionParser().TryParse(term, out length))
            {
                return new BorderWidthValue(term, length);
            }
            throw new ParseException2(term);
        }
    }

    protected override PropertyBase<BorderWidthValue> CreateInstance()
    {
        return new TopWidthSpec();
    }

    public static TopWidthSpec DefaultInstance
    {
        get
        {
            // Each access builds a new parser around BorderWidthValue.CreateDefault().
            return new TopWidthSpec(BorderWidthValue.CreateDefault());
        }
    }
}
