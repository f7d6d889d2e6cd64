/*
 * Wraps a background-position value as a typed property. ParseValue turns the whole token list
 * into a BackgroundPosition2, DefaultValue starts at BackgroundPosition2.Origin(), and
 * CreateInstance gives a blank copy through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPositionProperty : CssPropertyValue<BackgroundPosition2> {

    private BackgroundPositionProperty()
    {
    }

    internal BackgroundPositionProperty(Token A_0, IList<Token> A_1) : base(PropertyType.BackgroundPosition, A_0, A_1)
    {
    }

    internal BackgroundPositionProperty(BackgroundPosition2 A_0) : base(PropertyType.BackgroundPosition, A_0)
    {
    }

    internal override BackgroundPosition2 ParseValue(IList<Token> A_0)
    {
        // An empty list has no token to report, so the exception is built from Reader() instead.
        if (A_0.Count == 0)
            throw new UnexpectedTokenException(Reader());
        return new BackgroundPosition2(A_0);
    }

    protected override CssPropertyValue<BackgroundPosition2> CreateInstance()
    {
        return new BackgroundPositionProperty();
    }

    public static BackgroundPositionProperty DefaultValue()
    {
        return new BackgroundPositionProperty(BackgroundPosition2.Origin());
    }
}
