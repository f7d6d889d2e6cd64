/*
 * Holds a background-position declaration. Header turns the raw value tokens into a
 * BackgroundPosition, and CreateDefault builds an instance that already holds
 * BackgroundPosition.Origin().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPositionProperty : TypedProperty<BackgroundPosition>
{
    private BackgroundPositionProperty()
    {
    }

    internal BackgroundPositionProperty(TokenReader expression, IList<TokenReader> values)
        : base(PropertyType.BackgroundPosition, expression, values)
    {
    }

    internal BackgroundPositionProperty(BackgroundPosition value)
        : base(PropertyType.BackgroundPosition, value)
    {
    }

    internal override BackgroundPosition Header(IList<TokenReader> values)
    {
        // With no tokens there is nothing to build a position from, so the whole Expression is
        // reported as the parse error rather than any single token.
        if (values.Count == 0)
        {
            throw new CssParseException(Expression);
        }
        return new BackgroundPosition(values);
    }

    /// <summary>
    /// The blank instance comes from the private constructor, which passes no property type or
    /// value to the base.
    /// </summary>
    protected override TypedProperty<BackgroundPosition> CreateEmpty()
    {
        return new BackgroundPositionProperty();
    }
    public static BackgroundPositionProperty CreateDefault()
    {
        return new BackgroundPositionProperty(BackgroundPosition.Origin());
    }
}
