/*
 * Lays out a square plotting region centred in a rectangular area for the pie plane type. The
 * constructor stores the area size, applies an equal margin on all four sides unless told to skip
 * it, then pads the longer side so the region left over is square. Origin and HalfSmallerSpan read
 * that region afterwards.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System;
using System.Drawing;

internal class ChartAreaLayout : IPlaneLayout
{
    private readonly float margin;

    private float bottomOffset;

    private float leftOffset;

    private float rightOffset;

    private SizeF size;

    private float topOffset;

    internal ChartAreaLayout(SizeF areaSize, bool skipMargins)
    {
        size = areaSize;
        // The margin is 10 points expressed in EMU, and it is added to offsets that are subtracted
        // from the size, so the area size has to be in the same unit.
        margin = UnitConverter.PointsToEmuRounded(10d);
        Arrange(skipMargins);
    }

    internal float HalfSmallerSpan()
    {
        // Gives the radius of the largest circle that fits the available region, which is half of
        // the smaller of its width and height; a 200 by 100 region gives 50.
        return (AvailableWidth() > AvailableHeight()) ? (AvailableHeight() / 2f) : (AvailableWidth() / 2f);
    }

    private float AvailableWidth()
    {
        return size.Width - (leftOffset + rightOffset);
    }

    private float AvailableHeight()
    {
        return size.Height - (topOffset + bottomOffset);
    }

    public PointF ToPoint(float x, float y)
    {
        throw new NotSupportedException(PdfNamedAction.b("", 16));
    }

    public PointF[] GetPoints(DataPoint point)
    {
        throw new NotSupportedException(PdfNamedAction.b("", 19));
    }

    public PointF Origin()
    {
        // This is the centre of the available region, measured from the top-left corner of the
        // whole area.
        return new PointF(AvailableWidth() / 2f + leftOffset, AvailableHeight() / 2f + topOffset);
    }

    public void SetBounds(float left, float right, float top, float bottom)
    {
        // Offsets only grow. Each side keeps the larger of its current and requested value, so a
        // later call cannot shrink a margin.
        leftOffset = Math.Max(leftOffset, left);
        rightOffset = Math.Max(rightOffset, right);
        topOffset = Math.Max(topOffset, top);
        bottomOffset = Math.Max(bottomOffset, bottom);
    }

    public virtual RectangleF Bounds()
    {
        return new RectangleF(0f, 0f, size.Width, size.Height);
    }

    public void Reset()
    {
    }

    public void Validate()
    {
    }

    public DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Pie;
    }

    public float Left()
    {
        return leftOffset;
    }

    public float Top()
    {
        return rightOffset;
    }

    public float Width()
    {
        return topOffset;
    }

    public float Height()
    {
        return bottomOffset;
    }

    private void Arrange(bool skipMargins)
    {
        if (!skipMargins)
        {
            SetBounds(margin, margin, margin, margin);
        }
        // Example: with margins skipped and a 200 by 100 area, the diameter is 100, which is less
        // than the width, so 50 is added on the left and the right. That leaves a 100 by 100
        // region.
        float diameter = HalfSmallerSpan() * 2f;
        if (diameter < AvailableWidth())
        {
            leftOffset += (AvailableWidth() - diameter) / 2f;
            // Copying the left offset works because both sides were equal before padding, either
            // both zero or both the margin.
            rightOffset = leftOffset;
        }
        else if (diameter < AvailableHeight())
        {
            topOffset += (AvailableHeight() - diameter) / 2f;
            bottomOffset = topOffset;
        }
    }
}
