/*
 * Holds the outline color, parsed from one token that is either the invert keyword or a color. The
 * initial value wraps an empty token and carries no color.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineColorProperty : CssPropertyValue<ColorOrCurrentColor>
{
    internal OutlineColorProperty(Token declaration, IList<Token> tokens)
        : base(PropertyType.OutlineColor, declaration, tokens)
    {
    }

    internal OutlineColorProperty(ColorOrCurrentColor sample)
        : base(PropertyType.OutlineColor, sample)
    {
    }

    private OutlineColorProperty()
    {
    }

    /// <summary>
    /// invert (the current color), or a color.
    /// </summary>
    internal override ColorOrCurrentColor ParseValue(IList<Token> tokens)
    {
        // Validate runs on the values before the first one is read.
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        // invert is stored as a value that has only the token and no ColorValue.
        if (token.Kind == TokenType.KeywordInvert)
        {
            return new ColorOrCurrentColor(token);
        }
        ColorValue color;
        // Other tokens go through SelectorParser.TryParse to get a ColorValue; if that fails, the
        // token is reported.
        if (new SelectorParser().TryParse(token, out color))
        {
            return new ColorOrCurrentColor(token, color);
        }
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<ColorOrCurrentColor> CreateInstance()
    {
        return new OutlineColorProperty();
    }

    public static OutlineColorProperty CreateInitial()
    {
        // The initial value holds neither the invert keyword nor a parsed color.
        return new OutlineColorProperty(new ColorOrCurrentColor(Token.CreateEmpty()));
    }
}
