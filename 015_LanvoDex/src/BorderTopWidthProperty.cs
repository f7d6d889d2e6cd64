/*
 * Parses and holds the border-top-width value. The declaration's first value is tried as a width
 * keyword, then as a length. The result is wrapped in a BorderWidthProperty tagged with the
 * BorderTopWidth property type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopWidthProperty : CssPropertyValue<BorderWidthProperty>
{
    internal BorderTopWidthProperty(Token firstToken, IList<Token> tokenList) : base(PropertyType.BorderTopWidth, firstToken, tokenList)
    {
    }

    internal BorderTopWidthProperty(BorderWidthProperty val): base(PropertyType.BorderTopWidth, val)
    {
    }

    private BorderTopWidthProperty()
    {
    }

    /// <summary>
    /// thin, medium or thick, or a length.
    /// </summary>
    internal override BorderWidthProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        LanvoDex.General.Paper.Css.Model.BorderWidth keyword;
        // Keywords are tried before lengths, so a token the keyword converter accepts never
        // reaches the length parser. A token that neither accepts raises UnexpectedTokenException
        // at that token.
        if (CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.BorderWidth>().TryParse(token, out keyword))
        {
            return new BorderWidthProperty(token, keyword);
        }
        CssLength length;
        if (new CssValueParser().TryParse(token, out length))
        {
            return new BorderWidthProperty(token, length);
        }
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<BorderWidthProperty> CreateInstance()
    {
        return new BorderTopWidthProperty();
    }

    public static BorderTopWidthProperty CreateDefault()
    {
        // The default is the medium keyword width, built without any source token.
        return new BorderTopWidthProperty(BorderWidthProperty.CreateMedium());
    }
}
