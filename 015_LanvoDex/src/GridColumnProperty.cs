/*
 * Holds the grid column property as a GridTrackList. TypedValue hands every value token to the
 * list's constructor, and Default uses GridTrackList.Default().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridColumnProperty : TypedStyleProperty<GridTrackList>
{
    internal GridColumnProperty(TokenReader reader, IList<TokenReader> tokens)
        : base(PropertyType.GridColumn, reader, tokens)
    {
    }

    private GridColumnProperty(GridTrackList value)
        : base(PropertyType.GridColumn, value)
    {
    }

    private GridColumnProperty()
    {
    }

    internal override GridTrackList TypedValue(IList<TokenReader> tokens)
    {
        // All tokens pass to GridTrackList unchanged. The important flag is never set by this
        // method.
        return new GridTrackList(tokens);
    }

    protected override TypedStyleProperty<GridTrackList> CreateInstance()
    {
        return new GridColumnProperty();
    }

    internal static GridColumnProperty Default()
    {
        return new GridColumnProperty(GridTrackList.Default());
    }
}
