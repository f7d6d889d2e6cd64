/*
 * Holds an outline-width declaration as a BorderWidthProperty, parsed from either a border-width
 * keyword or a length. Initial starts at medium with an empty token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineWidthProperty : CssPropertyValue<BorderWidthProperty>
{
    internal OutlineWidthProperty(Token name, IList<Token> tokens) : base(PropertyType.OutlineWidth, name, tokens) { }

    internal OutlineWidthProperty(BorderWidthProperty value) : base(PropertyType.OutlineWidth, value) { }

    private OutlineWidthProperty() { }

    /// <summary>
    /// thin, medium or thick, or a length.
    /// </summary>
    internal override BorderWidthProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        LanvoDex.General.Paper.Css.Model.BorderWidth keyword;
        // The keyword converter is tried before the length parser. So a token such as thin is
        // stored as a keyword and never reaches length parsing.
        if (CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.BorderWidth>().TryParse(token, out keyword))
        {
            return new BorderWidthProperty(token, keyword);
        }
        CssLength length;
        if (new CssValueParser().TryParse(token, out length))
        {
            return new BorderWidthProperty(token, length);
        }
        // A first token that is neither a keyword nor a length is reported as unexpected.
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<BorderWidthProperty> CreateInstance()
    {
        return new OutlineWidthProperty();
    }

    public static OutlineWidthProperty Initial
    {
        // The default has no source token, so it is built with an empty one.
        get { return new OutlineWidthProperty(new BorderWidthProperty(Token.CreateEmpty(), LanvoDex.General.Paper.Css.Model.BorderWidth.Medium)); }
    }
}
