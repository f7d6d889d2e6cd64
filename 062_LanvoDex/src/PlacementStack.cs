/*
 * Keeps nested Placement entries for shapes, each built from the one below it, and turns the top
 * entry into a pair of matrices for sprᤰ.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PlacementStack
{
    public Placement Current
    {
        get
        {
            // An empty stack yields a fresh default Placement that is not stored, so each read on
            // an empty stack returns a new object.
            if (placements.Count == 0)
            {
                return new Placement();
            }

            return (Placement)placements.Peek();
        }
    }

    public void Push(Transformable shape)
    {
        // The new entry derives from the current one, so nested pushes build on their parent's
        // placement.
        var item = Current.Clone(shape);
        placements.Push(item);
    }

    public void Pop()
    {
        // Removes every entry, not only the top one, after which Current is again a new default
        // Placement.
        while (true)
        {
            if (placements.Count <= 0)
            {
                break;
            }
            placements.Pop();
        }
    }

    public sprᤰ GetScale(RectangleF A)
    {
        var placement = Current;
        // Both matrices come from the current placement, the transform first and then the offset,
        // in the order sprᤰ's constructor takes them.
        var item = placement.BuildTransformMatrix();
        var item2 = placement.BuildOffsetMatrix();
        return new sprᤰ(item, item2);
    }

    readonly Stack placements = new Stack();
}
