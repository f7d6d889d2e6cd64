/*
 * Parses a background-position declaration into a BackgroundPositionValue built from all of its
 * tokens. It also supplies the empty instance and the default that the typed-property base class
 * works with.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Values;

internal class BackgroundPositionProperty : TypedStyleProperty<BackgroundPositionValue>
{
    private BackgroundPositionProperty()
    {
    }

    internal BackgroundPositionProperty(TokenReader component, IList<TokenReader> components)
        : base(PropertyType.BackgroundPosition, component, components)
    {
    }

    internal BackgroundPositionProperty(BackgroundPositionValue value)
        : base(PropertyType.BackgroundPosition, value)
    {
    }

    internal override BackgroundPositionValue TypedValue(IList<TokenReader> tokens)
    {
        // An empty token list gives no position to build from, so it is rejected, with the whole
        // declaration component as the error location.
        if (tokens.Count == 0)
            throw new CssParseException(GetComponent());

        return new BackgroundPositionValue(tokens);
    }

    protected override TypedStyleProperty<BackgroundPositionValue> CreateInstance()
    {
        return new BackgroundPositionProperty();
    }

    public static BackgroundPositionProperty CreateDefault()
    {
        return new BackgroundPositionProperty(BackgroundPositionValue.CreateDefault());
    }
}
