/*
 * Binds the position property to the PositionType keywords. Token parsing and cloning come from
 * KeywordProperty and TypedProperty.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class PositionProperty : KeywordProperty<PositionType>
{
    internal PositionProperty(TokenReader originUsingCss, IList<TokenReader> values)
        : base(PropertyType.Position, originUsingCss, values) { }

    internal PositionProperty(PositionType value)
        : base(PropertyType.Position, value) { }

    private PositionProperty() : base() { }

    protected override TypedProperty<KeywordValue<PositionType>> CreateEmpty()
    {
        return new PositionProperty();
    }

    /// <summary>
    /// Each call gives a fresh property holding Static, with an empty source token.
    /// </summary>
    public static PositionProperty Default()
    {
        return new PositionProperty(PositionType.Static);
    }
}
