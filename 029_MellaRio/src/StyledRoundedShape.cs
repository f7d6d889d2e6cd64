/// <summary>
/// Builds the closed outline of a thick bent arrow. One leg runs the full height of the bounds
/// along one side. It turns through a corner along the top or bottom edge, then runs back along the
/// other side for tailHeight and ends in a triangular head. CreatePath reads up to five adjustments
/// from Shape.placement.kqt, each a fraction of the shorter side in units of 1/100000, and uses
/// fixed defaults for any that are missing. Shape.aoop picks one of four mirrored layouts, and the
/// outer and inner radii pick square, rounded, or mixed corners.
/// </summary>
internal class StyledRoundedShape : ShapeRenderer3
{
    /// <summary>
    /// Keeps no state of its own; every argument is handed to the ShapeRenderer3 constructor.
    /// </summary>
    internal StyledRoundedShape(Canvas context, float x, float y, LayoutItem item) : base(context, x, y, item)
    {
    }

    /// <summary>
    /// Coordinates are absolute, offset by bounds.X and bounds.Y rather than built at the origin. A
    /// new GraphicsPath is created and returned on every call, so the caller owns it and its
    /// disposal.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = null;
        // Half the head's width: the head spans 2 * headSize across, from the outer side edge
        // inward, with its tip headSize in from that edge.
        float headSize = 0f;
        // Vertical distance from the head's base line to its tip.
        float headLength = 0f;
        // Radius of the outer corner where the band turns along the top or bottom edge; zero
        // selects square corners.
        float radius = 0f;
        // Width of the band, used for the full-height leg, the crossing section and the shaft
        // above the head.
        float thickness = 0f;
        // Distance from the corner edge to the head's tip, measured vertically.
        float tailHeight = 0f;
        // Every adjustment is scaled by the shorter side, so the thickness, head and radius stay
        // in proportion when the bounds are stretched in one direction.
        float minSide = System.Math.Min(bounds.Width, bounds.Height);
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        // If any adjustment is present, indices 1 through 4 that are missing take the defaults.
        if (Shape.placement == null || Shape.placement.kqt.Count <= 0)
        {
            // Default values
            thickness = minSide * 0.25f;
            headSize = minSide * 0.25f;
            headLength = minSide * 0.25f;
            radius = minSide * 0.42665f;
            // The defaults give, for a 100 x 100 bounds, thickness 25, headSize 25, headLength 25
            // and radius 42.665.
            if (height > width)
            {
                // Dividing by width / height when the bounds are taller than wide makes tailHeight
                // 0.75 of the height rather than of minSide. For width 100 and height 200: minSide
                // 100, 75000 / (100000 * 0.5) = 1.5, so tailHeight = 150 = 0.75 * 200. The else
                // branch reaches the same result because minSide is then the height.
                tailHeight = minSide * (75000f / (100000f * (width / height)));
            }
            else
            {
                tailHeight = minSide * 0.75f;
            }
        }
        else
        {
            // Get adjustments from the shape properties
            thickness = minSide * (System.Convert.ToSingle(Shape.placement.kqt[0]) / 100000f);
            // Index 0 was read unconditionally above because this branch is only entered when the
            // list has at least one entry. With a count of 2, for example, headSize comes from
            // kqt[1] while headLength, radius and tailHeight fall back to 25000, 42665 and 75000.
            headSize = minSide * (Shape.placement.kqt.Count > 1 ? System.Convert.ToSingle(Shape.placement.kqt[1]) : 25000f) / 100000f;
            headLength = minSide * (Shape.placement.kqt.Count > 2 ? System.Convert.ToSingle(Shape.placement.kqt[2]) : 25000f) / 100000f;
            radius = minSide * (Shape.placement.kqt.Count > 3 ? System.Convert.ToSingle(Shape.placement.kqt[3]) : 42665f) / 100000f;
            if (height > width)
            {
                // Same normalisation as the default branch: the division is evaluated as (minSide
                // * value) / (100000 * width / height), so tailHeight is value / 100000 of the
                // full height.
                tailHeight = minSide * (Shape.placement.kqt.Count > 4 ? System.Convert.ToSingle(Shape.placement.kqt[4]) : 75000f) / (100000f * width / height);
            }
            else
            {
                tailHeight = minSide * (Shape.placement.kqt.Count > 4 ? System.Convert.ToSingle(Shape.placement.kqt[4]) : 75000f) / 100000f;
            }
        }

        // A zero head size stops thickness from being taken from the adjustments. Thickness then
        // comes from Shape.PaddingCalc().aiff() divided by 4, and headLength is zeroed so the head
        // has no length.
        if (headSize == 0f)
        {
            thickness = Shape.PaddingCalc().aiff() / 4f;
            headLength = 0f;
        }

        // Created only after all sizes are settled; every branch below appends to this one open
        // figure, so consecutive segments join end to end.
        graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        // Inset of the shaft's outer edge from the side of the bounds, chosen so the shaft is
        // centred under the head's tip. With headSize 25 and thickness 25, offset is 12.5. The
        // shaft then spans from width - 37.5 to width - 12.5, centred on the tip at width - 25.
        float offset = headSize - thickness / 2f;
        // Centre x of the outer corner arc next to the shaft. The arc's outer extreme is bendX +
        // radius = x + width - offset, so it lands exactly on the shaft's outer edge.
        float bendX = x + (width - radius - offset);
        // The inner corner follows the outer one at band distance: 42.665 - 25 gives 17.665 with
        // the defaults. A thickness at or above the radius makes it zero or negative, which moves
        // drawing to the square-inner-corner branches.
        float innerRadius = radius - thickness;
        // A zero tailHeight forces the inner radius to zero, so a positive outer radius still uses
        // the mixed branch with a square inner corner.
        if (tailHeight == 0f)
        {
            innerRadius = 0f;
        }

        // Cases 1 and 4 place the corner along the top with the head pointing down; cases 2 and 3
        // place it along the bottom with the head pointing up. Cases 1 and 2 put the head near the
        // right edge, and 3 and 4 near the left. Any other value adds no segments.
        switch (Shape.aoop)
        {
            case 1:
                // Three corner styles: both radii positive gives rounded outer and inner corners,
                // a zero radius gives square corners, and a positive radius with a non-positive
                // inner radius rounds only the outer corner. A negative radius matches none and
                // adds nothing.
                if (radius > 0f && innerRadius > 0f)
                {
                    // Tracing starts at (x, y + radius) on the left edge and runs clockwise; the
                    // last line ends back at this point.
                    graphicsPath.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
                    graphicsPath.AddLine(x + radius, y, bendX, y);
                    graphicsPath.AddArc(bendX - radius, y, 2f * radius, 2f * radius, 270f, 90f);
                    // Down the shaft's outer edge to the head's base line, at y + tailHeight -
                    // headLength.
                    graphicsPath.AddLine(x + (width - offset), y + radius, x + (width - offset), y + (tailHeight - headLength));
                    // These lines draw the head: out to the bounds' right edge, in to the tip at
                    // (width - headSize, tailHeight), back to width - 2 * headSize, then in by
                    // offset to the shaft's inner edge.
                    graphicsPath.AddLine(x + (width - offset), y + (tailHeight - headLength), x + width, y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + width, y + (tailHeight - headLength), x + (width - headSize), y + tailHeight);
                    graphicsPath.AddLine(x + (width - headSize), y + tailHeight, x + width - 2f * headSize, y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - 2f * headSize, y + (tailHeight - headLength), x + (width - 2f * headSize) + offset, y + (tailHeight - headLength));
                    // Up the shaft's inner edge, stopping where the inner arc begins, one inner
                    // radius below the band's underside.
                    graphicsPath.AddLine(x + (width - 2f * headSize) + offset, y + (tailHeight - headLength), x + (width - 2f * headSize) + offset, y + (thickness + innerRadius));
                    // The negative sweep runs from angle 0 to the top of the arc. Its start point,
                    // bendX + innerRadius, equals x + width - headSize - thickness / 2, the
                    // shaft's inner edge, so no gap is drawn. With the defaults and width 100 that
                    // is 62.5.
                    graphicsPath.AddArc(bendX - innerRadius, y + thickness, 2f * innerRadius, 2f * innerRadius, 0f, -90f);
                    // Ends at (x + thickness, y + thickness + innerRadius), which equals y +
                    // radius, so the next line continues from it exactly.
                    graphicsPath.AddArc(x + thickness, y + thickness, 2f * innerRadius, 2f * innerRadius, 270f, -90f);
                    // Inner edge of the full-height leg, down to the bottom of the bounds; the
                    // next two lines close the leg's foot and return to the start.
                    graphicsPath.AddLine(x + thickness, y + radius, x + thickness, y + height);
                    graphicsPath.AddLine(x + thickness, y + height, x, y + height);
                    graphicsPath.AddLine(x, y + height, x, y + radius);
                }
                else if (radius == 0f)
                {
                    // Square-cornered variant: straight lines replace every arc, starting at the
                    // bounds' top-left corner.
                    graphicsPath.AddLine(x, y, x + width - offset, y);
                    graphicsPath.AddLine(x + width - offset, y, x + width - offset, y + tailHeight - headLength);
                    graphicsPath.AddLine(x + width - offset, y + tailHeight - headLength, x + width, y + tailHeight - headLength);
                    // Tip x is width - (thickness / 2 + offset), which reduces to width -
                    // headSize, the same tip as the rounded branches.
                    graphicsPath.AddLine(x + width, y + tailHeight - headLength, x + width - (thickness / 2f + offset), y + tailHeight);
                    graphicsPath.AddLine(x + width - (thickness / 2f + offset), y + tailHeight, x + width - 2f * headSize, y + tailHeight - headLength);
                    graphicsPath.AddLine(x + width - 2f * headSize, y + tailHeight - headLength, x + width - 2f * headSize + offset, y + tailHeight - headLength);
                    graphicsPath.AddLine(x + width - 2f * headSize + offset, y + tailHeight - headLength, x + width - 2f * headSize + offset, y + thickness);
                    // With no inner arc the band's underside runs straight from the shaft's inner
                    // edge to the leg's inner edge at y + thickness.
                    graphicsPath.AddLine(x + width - 2f * headSize + offset, y + thickness, x + thickness, y + thickness);
                    graphicsPath.AddLine(x + thickness, y + thickness, x + thickness, y + height);
                    graphicsPath.AddLine(x + thickness, y + height, x, y + height);
                    graphicsPath.AddLine(x, y + height, x, y);
                }
                else if (radius > 0f && innerRadius <= 0f)
                {
                    // Mixed variant: the outer corners are the same arcs as the fully rounded
                    // branch, but the inner corner is left square.
                    graphicsPath.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
                    graphicsPath.AddLine(x + radius, y, bendX, y);
                    graphicsPath.AddArc(bendX - radius, y, 2f * radius, 2f * radius, 270f, 90f);
                    graphicsPath.AddLine(x + (width - offset), y + radius, x + (width - offset), y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + (width - offset), y + (tailHeight - headLength), x + width, y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + width, y + (tailHeight - headLength), x + (width - headSize), y + tailHeight);
                    graphicsPath.AddLine(x + (width - headSize), y + tailHeight, x + width - 2f * headSize, y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - 2f * headSize, y + (tailHeight - headLength), x + (width - 2f * headSize) + offset, y + (tailHeight - headLength));
                    // The inner edge goes straight up to y + thickness instead of stopping short
                    // for an inner arc.
                    graphicsPath.AddLine(x + width - 2f * headSize + offset, y + (tailHeight - headLength), x + width - 2f * headSize + offset, y + thickness);
                    graphicsPath.AddLine(x + width - 2f * headSize + offset, y + thickness, x + thickness, y + thickness);
                    graphicsPath.AddLine(x + thickness, y + thickness, x + thickness, y + height);
                    graphicsPath.AddLine(x + thickness, y + height, x, y + height);
                    graphicsPath.AddLine(x, y + height, x, y + radius);
                }
                break;
            case 2:
                if (radius > 0f && innerRadius > 0f)
                {
                    // Mirror of case 1 about the horizontal centre: every y becomes y + height
                    // minus the case-1 offset. The sweeps are negated so tracing keeps a
                    // continuous direction from the left edge's lower end.
                    graphicsPath.AddArc(x, y + height - 2f * radius, radius * 2f, radius * 2f, 180f, -90f);
                    graphicsPath.AddLine(x + radius, y + height, bendX, y + height);
                    graphicsPath.AddArc(bendX - radius, y + height - 2f * radius, 2f * radius, 2f * radius, 90f, -90f);
                    graphicsPath.AddLine(x + (width - offset), y + height - radius, x + (width - offset), y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + (width - offset), y + height - (tailHeight - headLength), x + width, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + width, y + height - (tailHeight - headLength), x + (width - headSize), y + height - tailHeight);
                    graphicsPath.AddLine(x + (width - headSize), y + height - tailHeight, x + width - 2f * headSize, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - 2f * headSize, y + height - (tailHeight - headLength), x + (width - 2f * headSize) + offset, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + (width - 2f * headSize) + offset, y + height - (tailHeight - headLength), x + (width - 2f * headSize) + offset, y + height - (thickness + innerRadius));
                    // Bounding boxes sit thickness plus two inner radii above the bottom, so the
                    // arcs meet the shaft's inner edge and the leg's inner edge at y + height -
                    // radius.
                    graphicsPath.AddArc(bendX - innerRadius, y + height - thickness - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 0f, 90f);
                    graphicsPath.AddArc(x + thickness, y + height - thickness - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 90f, 90f);
                    graphicsPath.AddLine(x + thickness, y + height - radius, x + thickness, y);
                    graphicsPath.AddLine(x + thickness, y, x, y);
                    graphicsPath.AddLine(x, y, x, y + height - radius);
                }
                else if (radius == 0f)
                {
                    // Square-cornered mirror of case 1's straight-line branch, starting at the
                    // bottom-left corner.
                    graphicsPath.AddLine(x, y + height, x + width - offset, y + height);
                    graphicsPath.AddLine(x + width - offset, y + height, x + width - offset, y + height - tailHeight + headLength);
                    graphicsPath.AddLine(x + width - offset, y + height - tailHeight + headLength, x + width, y + height - tailHeight + headLength);
                    // The tip lies at width - headSize, tailHeight above the bottom edge, so this
                    // head points up.
                    graphicsPath.AddLine(x + width, y + height - tailHeight + headLength, x + width - (thickness / 2f + offset), y + height - tailHeight);
                    graphicsPath.AddLine(x + width - (thickness / 2f + offset), y + height - tailHeight, x + width - 2f * headSize, y + height - tailHeight + headLength);
                    graphicsPath.AddLine(x + width - 2f * headSize, y + height - tailHeight + headLength, x + width - 2f * headSize + offset, y + height - tailHeight + headLength);
                    graphicsPath.AddLine(x + width - 2f * headSize + offset, y + height - tailHeight + headLength, x + width - 2f * headSize + offset, y + height - thickness);
                    graphicsPath.AddLine(x + width - 2f * headSize + offset, y + height - thickness, x + thickness, y + height - thickness);
                    graphicsPath.AddLine(x + thickness, y + height - thickness, x + thickness, y);
                    graphicsPath.AddLine(x + thickness, y, x, y);
                    graphicsPath.AddLine(x, y, x, y + height);
                }
                else if (radius > 0f && innerRadius <= 0f)
                {
                    graphicsPath.AddArc(x, y + height - 2f * radius, radius * 2f, radius * 2f, 180f, -90f);
                    graphicsPath.AddLine(x + radius, y + height, bendX, y + height);
                    graphicsPath.AddArc(bendX - radius, y + height - 2f * radius, 2f * radius, 2f * radius, 90f, -90f);
                    graphicsPath.AddLine(x + (width - offset), y + height - radius, x + (width - offset), y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + (width - offset), y + height - (tailHeight - headLength), x + width, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + width, y + height - (tailHeight - headLength), x + (width - headSize), y + height - tailHeight);
                    graphicsPath.AddLine(x + (width - headSize), y + height - tailHeight, x + width - 2f * headSize, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - 2f * headSize, y + height - (tailHeight - headLength), x + (width - 2f * headSize) + offset, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - 2f * headSize + offset, y + height - (tailHeight - headLength), x + width - 2f * headSize + offset, y + height - thickness);
                    graphicsPath.AddLine(x + width - 2f * headSize + offset, y + height - thickness, x + thickness, y + height - thickness);
                    graphicsPath.AddLine(x + thickness, y + height - thickness, x + thickness, y);
                    graphicsPath.AddLine(x + thickness, y, x, y);
                    graphicsPath.AddLine(x, y, x, y + height - radius);
                }
                break;
            case 3:
                if (radius > 0f && innerRadius > 0f)
                {
                    // Mirror of case 2 about the vertical centre: the full-height leg is on the
                    // right and the head near the left edge. Tracing starts at (x + width, y +
                    // height - radius).
                    graphicsPath.AddArc(x + width - 2f * radius, y + height - 2f * radius, radius * 2f, radius * 2f, 0f, 90f);
                    graphicsPath.AddLine(x + width - radius, y + height, x + offset + radius, y + height);
                    graphicsPath.AddArc(x + offset, y + height - 2f * radius, 2f * radius, 2f * radius, 90f, 90f);
                    // x + width - (width - offset) reduces to x + offset, the shaft's outer edge
                    // on the left side.
                    graphicsPath.AddLine(x + width - (width - offset), y + height - radius, x + width - (width - offset), y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - (width - offset), y + height - (tailHeight - headLength), x, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x, y + height - (tailHeight - headLength), x + width - (width - headSize), y + height - tailHeight);
                    graphicsPath.AddLine(x + width - (width - headSize), y + height - tailHeight, x + width - (width - 2f * headSize), y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - (width - 2f * headSize), y + height - (tailHeight - headLength), x + width - (width - 2f * headSize + offset), y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - (width - 2f * headSize + offset), y + height - (tailHeight - headLength), x + width - (width - 2f * headSize + offset), y + height - (thickness + innerRadius));
                    // Left edge of this box is x + thickness + offset = x + headSize + thickness /
                    // 2, the shaft's inner edge. The arc therefore starts on the point the
                    // previous line reached.
                    graphicsPath.AddArc(x + thickness + offset, y + height - thickness - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 180f, -90f);
                    // 2 * (radius - thickness) equals 2 * innerRadius here, because this branch
                    // only runs when innerRadius was not zeroed.
                    graphicsPath.AddArc(x + width - thickness - 2f * (radius - thickness), y + height - thickness - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 90f, -90f);
                    graphicsPath.AddLine(x + width - thickness, y + height - radius, x + width - thickness, y);
                    graphicsPath.AddLine(x + width - thickness, y, x + width, y);
                    graphicsPath.AddLine(x + width, y, x + width, y + height - radius);
                }
                else if (radius == 0f)
                {
                    graphicsPath.AddLine(x + width, y + height, x + offset, y + height);
                    graphicsPath.AddLine(x + offset, y + height, x + offset, y + height - tailHeight + headLength);
                    graphicsPath.AddLine(x + offset, y + height - tailHeight + headLength, x, y + height - tailHeight + headLength);
                    // x + (thickness / 2 + offset) reduces to x + headSize, the tip for the
                    // left-side layouts.
                    graphicsPath.AddLine(x, y + height - tailHeight + headLength, x + (thickness / 2f + offset), y + height - tailHeight);
                    graphicsPath.AddLine(x + (thickness / 2f + offset), y + height - tailHeight, x + 2f * headSize, y + height - tailHeight + headLength);
                    graphicsPath.AddLine(x + 2f * headSize, y + height - tailHeight + headLength, x + 2f * headSize - offset, y + height - tailHeight + headLength);
                    graphicsPath.AddLine(x + 2f * headSize - offset, y + height - tailHeight + headLength, x + 2f * headSize - offset, y + height - thickness);
                    graphicsPath.AddLine(x + 2f * headSize - offset, y + height - thickness, x + width - thickness, y + height - thickness);
                    graphicsPath.AddLine(x + width - thickness, y + height - thickness, x + width - thickness, y);
                    graphicsPath.AddLine(x + width - thickness, y, x + width, y);
                    graphicsPath.AddLine(x + width, y, x + width, y + height);
                }
                else if (radius > 0f && innerRadius <= 0f)
                {
                    graphicsPath.AddArc(x + width - 2f * radius, y + height - 2f * radius, radius * 2f, radius * 2f, 0f, 90f);
                    graphicsPath.AddLine(x + width - radius, y + height, x + offset + radius, y + height);
                    graphicsPath.AddArc(x + offset, y + height - 2f * radius, 2f * radius, 2f * radius, 90f, 90f);
                    // Same points as the fully rounded branch, written directly as x + offset
                    // rather than x + width - (width - offset).
                    graphicsPath.AddLine(x + offset, y + height - radius, x + offset, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + offset, y + height - (tailHeight - headLength), x, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x, y + height - (tailHeight - headLength), x + headSize, y + height - tailHeight);
                    graphicsPath.AddLine(x + headSize, y + height - tailHeight, x + 2f * headSize, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + 2f * headSize, y + height - (tailHeight - headLength), x + 2f * headSize - offset, y + height - (tailHeight - headLength));
                    graphicsPath.AddLine(x + 2f * headSize - offset, y + height - (tailHeight - headLength), x + 2f * headSize - offset, y + height - thickness);
                    graphicsPath.AddLine(x + 2f * headSize - offset, y + height - thickness, x + width - thickness, y + height - thickness);
                    graphicsPath.AddLine(x + width - thickness, y + height - thickness, x + width - thickness, y);
                    graphicsPath.AddLine(x + width - thickness, y, x + width, y);
                    graphicsPath.AddLine(x + width, y, x + width, y + height - radius);
                }
                break;
            case 4:
                if (radius > 0f && innerRadius > 0f)
                {
                    // Mirror of case 1 about the vertical centre: the corner is along the top, the
                    // leg is on the right, and the head near the left edge points down.
                    graphicsPath.AddArc(x + width - 2f * radius, y, radius * 2f, radius * 2f, 0f, -90f);
                    graphicsPath.AddLine(x + width - radius, y, x + offset + radius, y);
                    graphicsPath.AddArc(x + offset, y, 2f * radius, 2f * radius, 270f, -90f);
                    graphicsPath.AddLine(x + width - (width - offset), y + radius, x + width - (width - offset), y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - (width - offset), y + (tailHeight - headLength), x, y + (tailHeight - headLength));
                    graphicsPath.AddLine(x, y + (tailHeight - headLength), x + width - (width - headSize), y + tailHeight);
                    graphicsPath.AddLine(x + width - (width - headSize), y + tailHeight, x + width - (width - 2f * headSize), y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - (width - 2f * headSize), y + (tailHeight - headLength), x + width - (width - 2f * headSize + offset), y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + width - (width - 2f * headSize + offset), y + (tailHeight - headLength), x + width - (width - 2f * headSize + offset), y + (thickness + innerRadius));
                    // The first inner arc's box starts at the shaft's inner edge, x + headSize +
                    // thickness / 2. The second box is placed so it ends on the leg's inner edge
                    // at x + width - thickness.
                    graphicsPath.AddArc(x + thickness + offset, y + thickness, 2f * innerRadius, 2f * innerRadius, 180f, 90f);
                    graphicsPath.AddArc(x + width - thickness - 2f * innerRadius, y + thickness, 2f * innerRadius, 2f * innerRadius, 270f, 90f);
                    graphicsPath.AddLine(x + width - thickness, y + radius, x + width - thickness, y + height);
                    graphicsPath.AddLine(x + width - thickness, y + height, x + width, y + height);
                    graphicsPath.AddLine(x + width, y + height, x + width, y + radius);
                }
                else if (radius == 0f)
                {
                    graphicsPath.AddLine(x + width, y, x + offset, y);
                    graphicsPath.AddLine(x + offset, y, x + offset, y + tailHeight - headLength);
                    graphicsPath.AddLine(x + offset, y + tailHeight - headLength, x, y + tailHeight - headLength);
                    // Tip at x + headSize, tailHeight below the top edge.
                    graphicsPath.AddLine(x, y + tailHeight - headLength, x + (thickness / 2f + offset), y + tailHeight);
                    graphicsPath.AddLine(x + (thickness / 2f + offset), y + tailHeight, x + 2f * headSize, y + tailHeight - headLength);
                    graphicsPath.AddLine(x + 2f * headSize, y + tailHeight - headLength, x + 2f * headSize - offset, y + tailHeight - headLength);
                    graphicsPath.AddLine(x + 2f * headSize - offset, y + tailHeight - headLength, x + 2f * headSize - offset, y + thickness);
                    graphicsPath.AddLine(x + 2f * headSize - offset, y + thickness, x + width - thickness, y + thickness);
                    graphicsPath.AddLine(x + width - thickness, y + thickness, x + width - thickness, y + height);
                    graphicsPath.AddLine(x + width - thickness, y + height, x + width, y + height);
                    graphicsPath.AddLine(x + width, y + height, x + width, y);
                }
                else if (radius > 0f && innerRadius <= 0f)
                {
                    // Outer top corners rounded as in the fully rounded branch; the inner corner
                    // falls back to the straight lines at y + thickness.
                    graphicsPath.AddArc(x + width - 2f * radius, y, radius * 2f, radius * 2f, 0f, -90f);
                    graphicsPath.AddLine(x + width - radius, y, x + offset + radius, y);
                    graphicsPath.AddArc(x + offset, y, 2f * radius, 2f * radius, 270f, -90f);
                    graphicsPath.AddLine(x + offset, y + radius, x + offset, y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + offset, y + (tailHeight - headLength), x, y + (tailHeight - headLength));
                    graphicsPath.AddLine(x, y + (tailHeight - headLength), x + headSize, y + tailHeight);
                    graphicsPath.AddLine(x + headSize, y + tailHeight, x + 2f * headSize, y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + 2f * headSize, y + (tailHeight - headLength), x + 2f * headSize - offset, y + (tailHeight - headLength));
                    graphicsPath.AddLine(x + 2f * headSize - offset, y + (tailHeight - headLength), x + 2f * headSize - offset, y + thickness);
                    graphicsPath.AddLine(x + 2f * headSize - offset, y + thickness, x + width - thickness, y + thickness);
                    graphicsPath.AddLine(x + width - thickness, y + thickness, x + width - thickness, y + height);
                    graphicsPath.AddLine(x + width - thickness, y + height, x + width, y + height);
                    graphicsPath.AddLine(x + width, y + height, x + width, y + radius);
                }
                break;
        }

        // Joins the last point to the first, so every layout yields one closed region for filling
        // and outlining.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
