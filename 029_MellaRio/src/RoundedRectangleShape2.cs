/*
 * Builds the outline of a bent arrow. A shaft runs along one edge into a triangular head and
 * curves through a quarter-circle bend into a stem that reaches the opposite edge. CreatePath
 * turns up to four placement adjustments into shaft width, head half-width, head length and bend
 * radius, and derives the inner bend radius and the shaft offset from them. It then traces one of
 * four mirrored layouts chosen by Shape.Direction and closes the figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectangleShape2 : ShapeRenderer3
{
    internal RoundedRectangleShape2(Canvas context, float startX, float startY, LayoutItem item) : base(context, startX, startY, item)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float shaft;
        float headWidth;
        float headLength;
        float bend;
        // Every size is a fraction of the shorter side. With no adjustments a 100-unit side gives
        // shaft 23.83, head half-width 25, head length 25 and bend 43.75.
        float size = Math.Min(width, height);
        if (Shape.placement == null || Shape.placement.Adjustments.Count <= 0)
        {
            shaft = size * 0.2383f;
            headWidth = size * 0.25f;
            headLength = size * 0.25f;
            bend = size * 0.4375f;
        }
        else
        {
            shaft = size * (Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000f);
            // Once any adjustment exists, the first is always read. Missing second to fourth
            // values fall back to 25000, 25000 and 43750, in 1/100000 of the shorter side.
            headWidth = size * (Shape.placement.Adjustments.Count > 1 ? Convert.ToSingle(Shape.placement.Adjustments[1]) : 25000f) / 100000f;
            headLength = size * (Shape.placement.Adjustments.Count > 2 ? Convert.ToSingle(Shape.placement.Adjustments[2]) : 25000f) / 100000f;
            bend = size * (Shape.placement.Adjustments.Count > 3 ? Convert.ToSingle(Shape.placement.Adjustments[3]) : 43750f) / 100000f;
        }

        float shaftWidth = shaft;
        float bendRadius = bend;
        float arrowLength = headLength;
        float arrowHalf = headWidth;
        float outerRadius = bendRadius;
        // The inner radius is the outer one less the shaft width, so both edges of the bend share
        // a centre, and shaftOffset centres the shaft on the head. With the defaults above these
        // are 43.75 - 23.83 = 19.92 and 25 - 11.915 = 13.085.
        float innerRadius = bendRadius - shaftWidth;
        float shaftOffset = arrowHalf - shaftWidth / 2f;
        GraphicsPath path = new GraphicsPath();
        // Direction 1 points right with the stem down the left, and 2 points right with the stem
        // up the left. Direction 3 points left with the stem up the right, and 4 points left with
        // the stem down the right. Any other value leaves the path empty before CloseFigure.
        switch (Shape.Direction)
        {
            case 1:
                // Case 1 runs from the outer bend along the shaft's upper edge to the head and
                // round its tip at the head's middle. It then goes back to the shaft's lower edge,
                // through the inner bend and down the stem to the bottom.
                path.AddArc(left, top + shaftOffset, 2f * outerRadius, 2f * outerRadius, 180f, 90f);
                path.AddLine(left + bendRadius, top + shaftOffset, left + (width - arrowLength), top + shaftOffset);
                path.AddLine(left + (width - arrowLength), top + shaftOffset, left + (width - arrowLength), top);
                path.AddLine(left + (width - arrowLength), top, left + width, top + arrowHalf);
                path.AddLine(left + width, top + arrowHalf, left + (width - arrowLength), top + 2f * arrowHalf);
                // An AddLine or AddArc that starts away from the previous end is joined to it by a
                // straight segment. Here that segment forms the head's lower back edge, up to the
                // shaft.
                path.AddLine(left + (width - arrowLength), top + arrowHalf + shaftWidth / 2f, left + bendRadius, top + 2f * arrowHalf - shaftOffset);
                path.AddArc(left + shaftWidth, top + arrowHalf + shaftWidth / 2f, 2f * innerRadius, 2f * innerRadius, 270f, -90f);
                // The inner arc's end joins this line by a vertical segment that forms the stem's
                // inner edge. The line then crosses the stem's end.
                path.AddLine(left + shaftWidth, top + height, left, top + height);
                break;
            case 2:
                // Case 2 mirrors case 1 top to bottom, measuring the shaft up from the bottom
                // edge.
                path.AddArc(left, top + height - shaftOffset - 2f * outerRadius, 2f * outerRadius, 2f * outerRadius, 180f, -90f);
                path.AddLine(left + bendRadius, top + height - shaftOffset, left + (width - arrowLength), top + height - shaftOffset);
                path.AddLine(left + (width - arrowLength), top + height - shaftOffset, left + (width - arrowLength), top + height);
                path.AddLine(left + (width - arrowLength), top + height, left + width, top + height - arrowHalf);
                path.AddLine(left + width, top + height - arrowHalf, left + (width - arrowLength), top + height - 2f * arrowHalf);
                path.AddLine(left + (width - arrowLength), top + height - shaft - shaftOffset, left + bendRadius, top + height - shaft - shaftOffset);
                path.AddArc(left + shaftWidth, top + height - shaft - shaftOffset - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 90f, 90f);
                path.AddLine(left + shaftWidth, top, left, top);
                break;
            case 3:
                // Case 3 mirrors case 2 left to right, with the head's tip on the left edge.
                path.AddArc(left + width - 2f * outerRadius, top + height - shaftOffset - 2f * outerRadius, 2f * outerRadius, 2f * outerRadius, 0f, 90f);
                path.AddLine(left + width - bendRadius, top + height - shaftOffset, left + arrowLength, top + height - shaftOffset);
                path.AddLine(left + arrowLength, top + height - shaftOffset, left + arrowLength, top + height);
                path.AddLine(left + arrowLength, top + height, left, top + height - arrowHalf);
                path.AddLine(left, top + height - arrowHalf, left + arrowLength, top + height - 2f * arrowHalf);
                path.AddLine(left + arrowLength, top + height - shaft - shaftOffset, left + width - bendRadius, top + height - shaft - shaftOffset);
                path.AddArc(left + width - shaftWidth - 2f * innerRadius, top + height - shaft - shaftOffset - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 90f, -90f);
                path.AddLine(left + width - shaftWidth, top, left + width, top);
                break;
            case 4:
                // Case 4 mirrors case 1 left to right.
                path.AddArc(left + width - 2f * outerRadius, top + shaftOffset, 2f * outerRadius, 2f * outerRadius, 0f, -90f);
                path.AddLine(left + width - bendRadius, top + shaftOffset, left + arrowLength, top + shaftOffset);
                path.AddLine(left + arrowLength, top + shaftOffset, left + arrowLength, top);
                path.AddLine(left + arrowLength, top, left, top + arrowHalf);
                path.AddLine(left, top + arrowHalf, left + arrowLength, top + 2f * arrowHalf);
                path.AddLine(left + arrowLength, top + shaft + shaftOffset, left + width - bendRadius, top + shaft + shaftOffset);
                path.AddArc(left + width - shaftWidth - 2f * innerRadius, top + shaft + shaftOffset, 2f * innerRadius, 2f * innerRadius, 270f, 90f);
                path.AddLine(left + width - shaftWidth, top + height, left + width, top + height);
                break;
        }
        // CloseFigure adds the last side, from the stem's end back to the start of the outer bend,
        // which forms the stem's outer edge.
        path.CloseFigure();
        return path;
    }
}
