/*
 * Parses and holds the bottom offset, which is either the auto keyword or a length, stored as a
 * NullableLengthValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BottomProperty : CssPropertyValue<NullableLengthValue>
{
    internal BottomProperty(Token firstToken, IList<Token> tokenList) : base(PropertyType.Bottom, firstToken, tokenList)
    {
    }

    internal BottomProperty(NullableLengthValue val): base(PropertyType.Bottom, val)
    {
    }

    private BottomProperty()
    {
    }

    /// <summary>
    /// auto, or a length.
    /// </summary>
    internal override NullableLengthValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        // Auto is recognised by token kind alone and keeps only the token, with no length. Any
        // other first value must parse as a length, or an UnexpectedTokenException is thrown at
        // that token.
        if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            return new NullableLengthValue(token);
        }
        CssLength length;
        if (new CssValueParser().TryParse(token, out length))
        {
            return new NullableLengthValue(token, length);
        }
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<NullableLengthValue> CreateInstance()
    {
        return new BottomProperty();
    }

    public static BottomProperty CreateDefault()
    {
        // The default value comes from NullableLengthValue.Default().
        return new BottomProperty(NullableLengthValue.Default());
    }
}
