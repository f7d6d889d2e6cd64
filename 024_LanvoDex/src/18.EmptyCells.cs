/*
 * Declares the empty-cells property as a keyword property over the EmptyCells enum, built either
 * from tokens or from a direct value, with Show as its default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class EmptyCellsProperty : GenericEnumStyleProperty<EmptyCells>
{
    internal EmptyCellsProperty(TokenReader style, IList<TokenReader> values)
        : base(PropertyType.EmptyCells, style, values)
    {
    }

    internal EmptyCellsProperty(EmptyCells value)
        : base(PropertyType.EmptyCells, value)
    {
    }

    private EmptyCellsProperty()
    {
    }

    /// <summary>
    /// Hands the generic base a blank instance through the private constructor.
    /// </summary>
    protected override TypedProperty<KeywordValue<EmptyCells>> CreateEmpty()
    {
        return new EmptyCellsProperty();
    }

    public static EmptyCellsProperty CreateDefault()
    {
        return new EmptyCellsProperty(EmptyCells.Show);
    }
}
