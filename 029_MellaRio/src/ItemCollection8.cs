/*
 * Pairs a list of items with start and end offsets stored as 64-bit numbers. Every property reads
 * or writes its field directly, with no range or null checks.
 */
using System.Collections;


internal class ItemCollection8
{
    private ArrayList items;

    private long startOffset;

    private long endOffset;

    internal ArrayList Items
    {
        get
        {
            return items;
        }
        set
        {
            items = value;
        }
    }

    internal long StartOffset
    {
        get
        {
            return startOffset;
        }
        set
        {
            startOffset = value;
        }
    }

    internal long EndOffset
    {
        get
        {
            return endOffset;
        }
        set
        {
            endOffset = value;
        }
    }
}
