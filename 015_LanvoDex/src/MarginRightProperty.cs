/*
 * Holds a margin-right declaration as a ZeroableLength. ParseValue fills it from either the auto
 * keyword or a length, and Initial starts it at zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarginRightProperty : CssPropertyValue<ZeroableLength>
{
    internal MarginRightProperty(Token name, IList<Token> tokens) : base(PropertyType.MarginRight, name, tokens) { }

    internal MarginRightProperty(ZeroableLength value) : base(PropertyType.MarginRight, value) { }

    private MarginRightProperty() { }

    /// <summary>
    /// auto, or a length.
    /// </summary>
    internal override ZeroableLength ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        // Validation runs before the first value is inspected. Only that first token decides the
        // result.
        values.Validate();
        Token token = values.FirstValue;
        if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            // For auto, only the token is kept and no length is attached.
            return new ZeroableLength(token);
        }
        CssLength length;
        if (new CssValueParser().TryParse(token, out length))
        {
            return new ZeroableLength(token, length);
        }
        // A token that is neither auto nor a length the default CssValueParser accepts is
        // reported, along with that token.
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<ZeroableLength> CreateInstance()
    {
        return new MarginRightProperty();
    }

    public static MarginRightProperty Initial
    {
        get { return new MarginRightProperty(ZeroableLength.CreateZero()); }
    }
}
