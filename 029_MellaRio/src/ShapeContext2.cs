/*
 * Holds an owner of type SegmentKind and an untyped ArrayList of items, both settable.
 */
using System.Collections;

internal class ShapeContext2
{
    private SegmentKind owner;
    private ArrayList items;

    internal SegmentKind Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    internal ArrayList Items
    {
        get { return items; }
        set { items = value; }
    }
}
