/*
 * Holds the bottom-margin value, parsed from one token that is either the auto keyword or a
 * length, with zero as the initial value.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarginBottomProperty : CssPropertyValue<ZeroableLength>
{
    internal MarginBottomProperty(Token declaration, IList<Token> tokens)
        : base(PropertyType.MarginBottom, declaration, tokens)
    {
    }

    internal MarginBottomProperty(ZeroableLength sample)
        : base(PropertyType.MarginBottom, sample)
    {
    }

    private MarginBottomProperty()
    {
    }

    /// <summary>
    /// auto, or a length.
    /// </summary>
    internal override ZeroableLength ParseValue(IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        // auto is kept as a ZeroableLength that carries only the token and no length.
        if (token.Kind == TokenType.KeywordAuto)
        {
            return new ZeroableLength(token);
        }
        CssLength length;
        // Any other token must parse as a CssLength; a token that does not parse is reported as
        // unexpected.
        if (new CssValueParser().TryParse(token, out length))
        {
            return new ZeroableLength(token, length);
        }
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<ZeroableLength> CreateInstance()
    {
        return new MarginBottomProperty();
    }

    public static MarginBottomProperty CreateInitial()
    {
        // The initial margin comes from ZeroableLength.CreateZero.
        return new MarginBottomProperty(ZeroableLength.CreateZero());
    }
}
