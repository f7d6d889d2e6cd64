/*
 * Models border-bottom-width as a BorderWidthProperty holding either a width keyword or a length.
 * ParseValue validates the declaration, reads its first token and tries the keyword converter
 * before the length parser, and the initial value is BorderWidthProperty.CreateMedium.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// The 'border-bottom-width' property.
/// </summary>
internal class BorderBottomWidthProperty : CssPropertyValue<BorderWidthProperty>
{
    internal BorderBottomWidthProperty(Token cascadeToken, IList<Token> tokens)
        : base(PropertyType.BorderBottomWidth, cascadeToken, tokens)
    {
    }


    internal BorderBottomWidthProperty(BorderWidthProperty length)
        : base(PropertyType.BorderBottomWidth, length)
    {
    }


    private BorderBottomWidthProperty()
        : base()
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
        // Keywords are tried first: for example, a thick token ends here with the keyword, while a
        // 2px token fails this check and goes on to the length parser.
        if (CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.BorderWidth>().TryParse(token, out keyword))
        {
            return new BorderWidthProperty(token, keyword);
        }
        CssLength length;
        if (new CssValueParser().TryParse(token, out length))
        {
            return new BorderWidthProperty(token, length);
        }
        // A token that is neither a keyword nor a length is reported through an
        // UnexpectedTokenException that carries that token.
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<BorderWidthProperty> CreateInstance()
    {
        return new BorderBottomWidthProperty();
    }


    public static BorderBottomWidthProperty InitialBorderBottomWidth()
    {
        return new BorderBottomWidthProperty(BorderWidthProperty.CreateMedium());
    }
}
