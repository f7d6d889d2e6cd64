/*
 * Models a rectangular region bounded by four line segments. Its bounds come from the segments'
 * extreme points and are recomputed whenever the edges are replaced. Regions form a tree: each
 * child keeps a link to its parent, and the parent indexes its children in insertion order.
 * Flipped is fixed at construction, while Visible and IsMarked can change. Visible starts as true.
 */
using System;
using System.Collections;
using System.Drawing;

#pragma warning disable 0282

internal partial class Region2
{
    private RectangleF bounds;
    private LineSegment2 leftEdge;
    private LineSegment2 rightEdge;
    private LineSegment2 topEdge;
    private LineSegment2 bottomEdge;
    private bool isMarked;
    private Region2 parent;
    private readonly bool flipped;
    private bool visible = true;
    private readonly ArrayList children = new ArrayList();

    internal Region2(LineSegment2 left, LineSegment2 top, LineSegment2 right, LineSegment2 bottom, bool flipped)
    {
        leftEdge = left;
        rightEdge = right;
        topEdge = top;
        bottomEdge = bottom;
        this.flipped = flipped;
        // The left and top sides come from the minimum X and Y, and the right and bottom sides
        // from the maximum X and Y. A left edge spanning x 10..12 and a right edge spanning x
        // 50..52 give a width of 52 - 10 = 42.
        bounds = RectangleF.FromLTRB(left.MinXPoint().X, top.MinYPoint().Y, right.MaxXPoint().X, bottom.MaxYPoint().Y);
    }

    internal void SetEdges(LineSegment2 left, LineSegment2 top, LineSegment2 right, LineSegment2 bottom)
    {
        leftEdge = left;
        rightEdge = right;
        topEdge = top;
        bottomEdge = bottom;
        bounds = RectangleF.FromLTRB(left.MinXPoint().X, top.MinYPoint().Y, right.MaxXPoint().X, bottom.MaxYPoint().Y);
    }

    internal void AddChild(Region2 child)
    {
        // The same child can be added twice. Adding it to a second parent replaces its parent link
        // but leaves it in the first parent's list.
        children.Add(child);
        child.parent = this;
    }

    internal Region2 this[int index]
    {
        get
        {
            // An index outside 0..Count-1 throws from ArrayList.
            return (Region2)children[index];
        }
    }

    internal int Count
    {
        get
        {
            return children.Count;
        }
    }

    internal bool Flipped
    {
        get
        {
            return flipped;
        }
    }

    internal LineSegment2 LeftEdge2
    {
        get
        {
            return leftEdge;
        }
    }

    internal LineSegment2 RightEdge2
    {
        get
        {
            return rightEdge;
        }
    }

    internal LineSegment2 TopEdge2
    {
        get
        {
            return topEdge;
        }
    }

    internal LineSegment2 BottomEdge2
    {
        get
        {
            return bottomEdge;
        }
    }

    internal RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    internal Content Content
    {
        get
        {
            // Reading Content before a value is assigned throws, so set it first.
            if (vfx == null)
            {
                throw new ArgumentNullException("");
            }
            return vfx;
        }
        set
        {
            vfx = value;
        }
    }

    internal bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }

    public bool IsMarked
    {
        get
        {
            return isMarked;
        }
        set
        {
            isMarked = value;
        }
    }
}
