/*
 * Sends a group of layout nodes to an IDrawingCommands object. Accept first passes hjn() and
 * Bounds to the commands object, then hands that object to each child node in enumeration order,
 * and ends with commands.Stroke(). All child output therefore falls between the opening call and
 * the stroke.
 */
using System;
using System.Collections;

internal class BoundedGroup : LayoutNode2
{
    private System.Drawing.RectangleF bounds;

    internal System.Drawing.RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    internal BoundedGroup(AttributeSet attributes) : base(attributes)
    {
        // Bounds stays empty until a caller sets it.
        bounds = System.Drawing.RectangleF.Empty;
    }

    internal override void Accept(IDrawingCommands commands)
    {
        commands.__n5feceb66ffc86f38d952786c(hjn(), Bounds);
        IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                LayoutNode2 current = (LayoutNode2)enumerator.Current;
                current.__n5feceb66ffc86f38d952786c(commands);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            // The enumerator is disposed only if it implements IDisposable, even when a child call
            // throws.
            disposable?.Dispose();
        }
        commands.Stroke();
    }
}
