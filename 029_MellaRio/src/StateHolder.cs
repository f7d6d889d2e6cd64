/*
 * Holds a PathCommand style together with an untyped list of items, each exposed through a plain
 * read-write property.
 */
using System.Collections;

internal partial class StateHolder
{
    private PathCommand style;
    private ArrayList items;

    internal PathCommand Style
    {
        get { return style; }
        set { style = value; }
    }

    internal ArrayList Items
    {
        get { return items; }
        set { items = value; }
    }
}
