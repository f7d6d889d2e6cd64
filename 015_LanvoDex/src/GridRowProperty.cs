/*
 * Holds the grid row property as a GridTrackList, just as the column property does. TypedValue
 * passes all tokens to the list, and Default uses GridTrackList.Default().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridRowProperty : TypedStyleProperty<GridTrackList>
{
    internal GridRowProperty(TokenReader reader, IList<TokenReader> tokens)
        : base(PropertyType.GridRow, reader, tokens)
    {
    }

    private GridRowProperty(GridTrackList value)
        : base(PropertyType.GridRow, value)
    {
    }

    private GridRowProperty()
    {
    }

    internal override GridTrackList TypedValue(IList<TokenReader> tokens)
    {
        // Every token goes to GridTrackList as is, and no important flag is recorded here.
        return new GridTrackList(tokens);
    }

    protected override TypedStyleProperty<GridTrackList> CreateInstance()
    {
        return new GridRowProperty();
    }

    internal static GridRowProperty Default()
    {
        return new GridRowProperty(GridTrackList.Default());
    }
}
