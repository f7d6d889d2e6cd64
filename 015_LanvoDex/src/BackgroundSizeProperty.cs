/*
 * Holds a background-size declaration. The token constructor hands raw tokens to the
 * CssPropertyValue base, ParseValue turns them into a BackgroundSizeValue, and Initial supplies
 * the default value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundSizeProperty : CssPropertyValue<BackgroundSizeValue>
{
    internal BackgroundSizeProperty(Token name, IList<Token> tokens) : base(PropertyType.BackgroundSize, name, tokens) { }

    internal BackgroundSizeProperty(BackgroundSizeValue value) : base(PropertyType.BackgroundSize, value) { }

    private BackgroundSizeProperty() { }

    internal override BackgroundSizeValue ParseValue(IList<Token> tokens)
    {
        // An empty declaration is rejected with an exception that reports the reader's position.
        // Any non-empty token list is passed whole to BackgroundSizeValue, without checking single
        // tokens here.
        if (tokens.Count == 0)
            throw new UnexpectedTokenException(Reader());

        return new BackgroundSizeValue(tokens);
    }

    protected override CssPropertyValue<BackgroundSizeValue> CreateInstance()
    {
        return new BackgroundSizeProperty();
    }

    public static BackgroundSizeProperty Initial
    {
        get { return new BackgroundSizeProperty(BackgroundSizeValue.CreateDefault()); }
    }
}
