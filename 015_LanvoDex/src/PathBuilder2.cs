/*
 * Accumulates path segments as deltas from a running position held in currentX and currentY. Input
 * coordinates are multiplied by scale and passed through UnitConverter.ahog.
 */
using System;
using System.Collections;

internal class PathBuilder2
{
    private readonly ArrayList segments;
    private readonly float scale;
    private int currentX;
    private int currentY;

    public PathBuilder2() : this(1f) { }

    public PathBuilder2(float scale)
    {
        segments = new ArrayList();
        this.scale = scale;
    }

    /// <summary>
    /// Returns null for indexes outside the list, which Last relies on when no segment exists yet.
    /// </summary>
    public RenderOptions4 this[int index]
    {
        get
        {
            if (index >= 0 && index < segments.Count)
            {
                return (RenderOptions4)segments[index];
            }

            return null;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        return segments.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private RenderOptions4 Last()
    {
        return this[segments.Count - 1];
    }

    /// <summary>
    /// Absolute input becomes a delta from the current position; relative input is used as the
    /// delta directly.
    /// </summary>
    public void AddSegment(int x, int y, bool flag1, bool flag2, bool absolute)
    {
        int dx;
        int dy;
        if (absolute)
        {
            dx = UnitConverter.ahog(x * scale) - currentX;
            dy = UnitConverter.ahog(y * scale) - currentY;
        }
        else
        {
            dx = UnitConverter.ahog(x * scale);
            dy = UnitConverter.ahog(y * scale);
        }

        currentX += dx;
        currentY += dy;
        RenderOptions4 segment = new RenderOptions4(dx, dy, currentX, currentY, flag1, flag2);

        // A Shaded segment directly after another Shaded one is dropped. The position has already
        // advanced, so the next delta is still measured from the dropped segment's end.
        if (Last() != null && Last().Shaded() && segment.Shaded())
        {
            return;
        }

        segments.Add(segment);
    }
}
