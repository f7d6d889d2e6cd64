/*
 * Holds grid-column-align as a CssStructValue over GridAlign. The value constructor is private, so
 * outside code gets an instance only by parsing tokens or through DefaultGridColumnAlign, which
 * gives Stretch.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridColumnAlignProperty : CssStructValue<GridAlign>
{
    internal GridColumnAlignProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.GridColumnAlign, reader, tokens)
    {
    }

    GridColumnAlignProperty(GridAlign value)
        : base (PropertyType.GridColumnAlign, value)
    {
    }

    GridColumnAlignProperty()
    {
    }

    protected override CssPropertyValue<StructValue<GridAlign>> CreateInstance()
    {
        return new GridColumnAlignProperty();
    }

    internal static GridColumnAlignProperty DefaultGridColumnAlign
    {
        get
        {
            return new GridColumnAlignProperty(GridAlign.Stretch);
        }
    }
}
