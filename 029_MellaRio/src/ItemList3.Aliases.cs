// Rest of ItemList3 (src/ItemList3.cs, the list of a shape geometry's adjust values as PathTokens), written from its
// callers (the preset shape renderers): the names they give the one list.
using System.Collections;

internal partial class ItemList3
{
    internal ArrayList Adjustments
    {
        get { return Items; }
        set { Items = value; }
    }

    internal ArrayList aefw
    {
        get { return Items; }
        set { Items = value; }
    }

    internal ArrayList adjustments
    {
        get { return Items; }
        set { Items = value; }
    }

    internal ArrayList Tokens
    {
        get { return Items; }
        set { Items = value; }
    }

    internal ArrayList AdjustValues
    {
        get { return Items; }
        set { Items = value; }
    }

    internal ArrayList adjustValues
    {
        get { return Items; }
        set { Items = value; }
    }

    internal ArrayList Guides
    {
        get { return Items; }
        set { Items = value; }
    }

    internal ArrayList Properties
    {
        get { return Items; }
        set { Items = value; }
    }
}
