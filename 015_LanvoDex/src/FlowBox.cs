/*
 * Stacks text items down a rectangular area, giving each a line position and an overflow flag. A
 * running offset grows with each Add, Advance and Extend, and Add reads it before adding to it, so
 * call order decides where items land.
 */
using System.Drawing;
using System.Collections;

internal class FlowBox
{
    // Fields
    private double position;
    private double height;
    private double top;
    internal bool isEnabled;
    private double width;
    private double left;
    private readonly ArrayList items = new ArrayList();

    public RectangleF Bounds()
    {
        // Built as (left, top, width, height): MaxX gives left, MaxY gives top, MinY gives width.
        return new RectangleF((float)MaxX(), (float)MaxY(), (float)MinY(), (float)Height());
    }

    public void SetBounds(RectangleF bounds)
    {
        SetLeft(bounds.X);
        SetTop(bounds.Y);
        SetWidth(bounds.Width);
        SetHeight(bounds.Height);
    }

    // add item
    public void Add(ITextSpacing item, TransformBase2 transform)
    {
        Dimension2 size = transform.Transform(item.WidthCache());

        if (isEnabled)
        {
            item.LineY(0d);
        }
        else
        {
            item.LineY(top + position + size.Width);
        }

        item.LineX(MaxX());

        if (items.Count == 0)
        {
            item.IsLayoutDone(false);
        }
        else
        {
            // Overflow test, e.g. height 100, position 90 and Footprint 15 give 105 > 100, so
            // true; the first item is never flagged.
            item.IsLayoutDone(size.Footprint + position > height);
        }

        position += size.Depth;
        items.Add(item);
    }

    public void Advance(double amount)
    {
        // Skipping when empty keeps space from being added before the first item.
        if (items.Count == 0)
        {
            return;
        }

        position += amount;
    }

    public void Extend(double amount)
    {
        position += amount;
    }

    // remove an item
    public void Remove(ITextSpacing item)
    {
        items.Remove(item);
    }

    public double Height()
    {
        return height;
    }

    public void SetHeight(double value)
    {
        height = value;
    }

    public double MinY()
    {
        return width;
    }

    public void SetWidth(double value)
    {
        width = value;
    }

    public double MaxX()
    {
        return left;
    }

    public void SetLeft(double value)
    {
        left = value;
    }

    public double MaxY()
    {
        return top;
    }

    public void SetTop(double value)
    {
        top = value;
    }

    public double Scale()
    {
        return position;
    }

    // .ctor
    public FlowBox()
    {
    }
}
