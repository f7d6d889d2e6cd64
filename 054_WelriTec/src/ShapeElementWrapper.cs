/*
 * Holds layout data for one spr䟎 owner: bounds and clip bounds filled by Measure from
 * ShapeBoundsCalculator, plus a ShapePath set by callers. The rectangles stay Empty and Layout
 * null until assigned.
 */
using System.Drawing;

internal class ShapeElementWrapper
{
    private readonly spr䟎 owner;

    private RectangleF bounds;

    private RectangleF clipBounds;

    private ShapePath layout;

    internal ShapeElementWrapper(spr䟎 owner)
    {
        this.owner = owner;
        bounds = RectangleF.Empty;
        clipBounds = RectangleF.Empty;
    }

    /// <summary>
    /// Overwrites both rectangles, so values set earlier through Bounds or ClipBounds are lost.
    /// </summary>
    internal void Measure(ShapeContext context)
    {
        bounds = ShapeBoundsCalculator.smethod_0(context, owner);
        clipBounds = ShapeBoundsCalculator.smethod_1(context, owner, false);
    }

    internal spr䟎 Owner
    {
        get
        {
            return owner;
        }
    }

    internal ShapePath Layout
    {
        get
        {
            return layout;
        }
        set
        {
            layout = value;
        }
    }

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

    internal RectangleF ClipBounds
    {
        get
        {
            return clipBounds;
        }
        set
        {
            clipBounds = value;
        }
    }
}
