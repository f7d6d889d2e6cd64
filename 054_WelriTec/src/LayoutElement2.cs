/*
 * Base layout node that holds a bounding rectangle, a kind, a text alignment and a list of child
 * elements, so elements can nest into a tree.
 */
using System.Collections.Generic;
using System.Drawing;

internal class LayoutElement2
{
    private List<LayoutElement2> children;
    private RectangleF bounds;
    private ElementKind2 kind;
    private StringAlignment alignment;

    internal RectangleF Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    internal List<LayoutElement2> Children
    {
        get
        {
            // The list is created on first read, so callers can add children without a null check.
            // Setting Children to null makes the next read return a new empty list.
            if (children == null)
            {
                children = new List<LayoutElement2>();
            }
            return children;
        }
        set
        {
            children = value;
        }
    }

    internal ElementKind2 Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
        }
    }

    internal StringAlignment Alignment
    {
        get
        {
            return alignment;
        }
        set
        {
            alignment = value;
        }
    }
}
