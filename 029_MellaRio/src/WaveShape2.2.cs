/// <summary>
/// Builds a closed band whose top and bottom edges are ripples of two cubic Béziers each, with one
/// edge optionally pushed sideways so the ends slant. The override ignores the rectangle it
/// receives and draws at element.X(), Y(), Width() and Height(). CreateWavePath reads up to two
/// adjustment values from element.arum.aedg, each scaled from a 21600-unit range to the shape size,
/// to get the ripple amplitude and sideways shift. It then picks one of four Bézier layouts from
/// whether element.Hidden() differs from element.Locked() and from the sign of the shift.
/// </summary>
internal class WaveShape2 : ElementRenderer {
    internal WaveShape2(Canvas context, float offsetX, float offsetY, DiagramShape shape) : base(context, offsetX, offsetY, shape) {}

    /// <summary>
    /// The bounds argument is not used, so a caller cannot move or resize the result through it.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath
        __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float hor_thick = element.X();

        float ver_thick = element.Y();

        float hor_polar = element.Width();

        float ver_polar = element.Height();

        return CreateWavePath(hor_thick, ver_thick, hor_polar, ver_polar);
    }

    /// <summary>
    /// Returns a new GraphicsPath on each call, built from the given rectangle plus the element's
    /// adjustment list and flags.
    /// </summary>
    public System.Drawing.Drawing2D.GraphicsPath
        CreateWavePath(float x, float y, float width, float height) {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

        float waveHeight = 0f;
        float shift = 0f;

        // The number of adjustment values decides how amplitude and shift are set; a count of 0 or
        // more than 2 takes the defaults in the last branch.
        int adjustCount = element.arum.aedg.Count;

        // With one value, its vpv() decides its role: when vpv() is not 327 the value sets the
        // shift and the amplitude takes the default, otherwise it sets the amplitude and the shift
        // is 0.
        if (adjustCount == 1) {
            if (((ShapeProperty)element.arum.aedg[0]).vpv() != 327) {
                // Default amplitude is 2880/21600 of the height: 28.8 for a height of 216.
                waveHeight = 2880f * height / 21600f;

                // The value is on a 0 to 21600 scale with 10800 meaning no shift; 12000 on a width
                // of 216 gives (12000 - 10800) * 216 / 21600 = 12.
                shift = (System.Convert.ToSingle(((ShapeProperty)element.arum.aedg[0]).vpu()) - 10800f) * width / 21600f;
            } else {
                waveHeight = System.Convert.ToSingle(((ShapeProperty)element.arum.aedg[0]).vpu()) * height / 21600f;

                shift = 0f * width / 21600f;
            }
        } else if (adjustCount == 2) {
            // With two values the first sets the amplitude and the second the shift, scaled as
            // above.
            waveHeight = System.Convert.ToSingle(((ShapeProperty)element.arum.aedg[0]).vpu()) * height / 21600f;

            shift = (System.Convert.ToSingle(((ShapeProperty)element.arum.aedg[1]).vpu()) - 10800f) * width / 21600f;
        } else {
            waveHeight = 2880f * height / 21600f;

            shift = 0f * width / 21600f;
        }

        // Each edge's ripple spans the width less twice the shift, so one edge can sit 2*|shift|
        // further right than the other: 216 - 2*12 = 192, one edge covering x to x + 192 and the
        // other x + 24 to x + 216.
        float waveWidth = width - 2f * System.Math.Abs(shift);

        // Here the top edge is traced right to left and the bottom left to right; the else branch
        // reverses both directions while keeping each curve's control order, which mirrors the
        // ripple left to right.
        if (element.Hidden() != element.Locked()) {
            // In this branch a non-negative shift pushes the top edge right and leaves the bottom
            // edge starting at x.
            if (shift >= 0f) {
                // Each half-wave joins two points on the line y + waveHeight, with both inner
                // control points at one x, one 3*waveHeight above that line and one 3*waveHeight
                // below it, giving an S-shaped ripple.
                graphicsPath.AddBezier(x + width,
                                       y + waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f,
                                       y - 2f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f,
                                       y + 4f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + waveWidth / 2f,
                                       y + waveHeight);

                graphicsPath.AddBezier(x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 2f,
                                       y + waveHeight,
                                       x + 2f * System.Math.Abs(shift) + waveWidth / 4f,
                                       y - 2f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + waveWidth / 4f,
                                       y + 4f * waveHeight,
                                       x + 2f * System.Math.Abs(shift),
                                       y + waveHeight);

                // The bottom edge uses the same offsets flipped about its own line y + height -
                // waveHeight; GraphicsPath joins the top edge's end at x + 2*|shift| to this start
                // at x with a straight slanted side.
                graphicsPath.AddBezier(x,
                                       y + height - waveHeight,
                                       x + waveWidth / 4f,
                                       y + height + 2f * waveHeight,
                                       x + waveWidth / 4f,
                                       y + height - 4f * waveHeight,
                                       x + waveWidth / 2f,
                                       y + height - waveHeight);

                graphicsPath.AddBezier(x + waveWidth / 2f,
                                       y + height - waveHeight,
                                       x + 3f * waveWidth / 4f,
                                       y + height + 2f * waveHeight,
                                       x + 3f * waveWidth / 4f,
                                       y + height - 4f * waveHeight,
                                       x + waveWidth,
                                       y + height - waveHeight);

                // Closing draws the right side from the bottom edge's end at x + waveWidth back up
                // to the start at x + width.
                graphicsPath.CloseFigure();
            } else {
                // Negative shift: the top edge spans x to x + waveWidth and the bottom edge is the
                // one pushed right by 2*|shift|.
                graphicsPath.AddBezier(x + waveWidth,
                                       y + waveHeight,
                                       x + 3f * waveWidth / 4f,
                                       y - 2f * waveHeight,
                                       x + 3f * waveWidth / 4f,
                                       y + 4f * waveHeight,
                                       x + waveWidth / 2f,
                                       y + waveHeight);

                graphicsPath.AddBezier(x + waveWidth / 2f,
                                       y + waveHeight,
                                       x + waveWidth / 4f,
                                       y - 2f * waveHeight,
                                       x + waveWidth / 4f,
                                       y + 4f * waveHeight,
                                       x,
                                       y + waveHeight);

                graphicsPath.AddBezier(x + 2f * System.Math.Abs(shift),
                                       y + height - waveHeight,
                                       x + 2f * System.Math.Abs(shift) + waveWidth / 4f,
                                       y + height + 2f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + waveWidth / 4f,
                                       y + height - 4f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + waveWidth / 2f,
                                       y + height - waveHeight);

                graphicsPath.AddBezier(x + 2f * System.Math.Abs(shift) + waveWidth / 2f,
                                       y + height - waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f,
                                       y + height + 2f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f,
                                       y + height - 4f * waveHeight,
                                       x + width,
                                       y + height - waveHeight);

                // Closing runs from the bottom line at x + width back up to the top start at x +
                // waveWidth.
                graphicsPath.CloseFigure();
            }
        } else {
            // Top edge traced left to right and bottom right to left, so here a non-negative shift
            // pushes the bottom edge right instead of the top.
            if (shift >= 0f) {
                graphicsPath.AddBezier(x,
                                       y + waveHeight,
                                       x + waveWidth / 4f,
                                       y - 2f * waveHeight,
                                       x + 1f * waveWidth / 4f,
                                       y + 4f * waveHeight,
                                       x + waveWidth / 2f,
                                       y + waveHeight);

                graphicsPath.AddBezier(x + 1f * waveWidth / 2f,
                                       y + waveHeight,
                                       x + 1f * waveWidth / 2f + waveWidth / 4f,
                                       y - 2f * waveHeight,
                                       x + 1f * waveWidth / 2f + 1f * waveWidth / 4f,
                                       y + 4f * waveHeight,
                                       x + waveWidth,
                                       y + waveHeight);

                // Bottom edge starts at the right end and stops at x + 2*|shift|, so the closing
                // side slants from there up to the top start at x.
                graphicsPath.AddBezier(x + width,
                                       y + height - waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f,
                                       y + height + 2f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 3f * waveWidth / 4f,
                                       y + height - 4f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + waveWidth / 2f,
                                       y + height - waveHeight);

                graphicsPath.AddBezier(x + 2f * System.Math.Abs(shift) + waveWidth / 2f,
                                       y + height - waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 4f,
                                       y + height + 2f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 4f,
                                       y + height - 4f * waveHeight,
                                       x + 2f * System.Math.Abs(shift),
                                       y + height - waveHeight);

                graphicsPath.CloseFigure();
            } else {
                // Negative shift in this branch: the top edge is the one offset right, ending at x
                // + width.
                graphicsPath.AddBezier(x + 2f * System.Math.Abs(shift),
                                       y + waveHeight,
                                       x + 2f * System.Math.Abs(shift) + waveWidth / 4f,
                                       y - 2f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 4f,
                                       y + 4f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + waveWidth / 2f,
                                       y + waveHeight);

                graphicsPath.AddBezier(x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 2f,
                                       y + waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 2f + waveWidth / 4f,
                                       y - 2f * waveHeight,
                                       x + 2f * System.Math.Abs(shift) + 1f * waveWidth / 2f + 1f * waveWidth / 4f,
                                       y + 4f * waveHeight,
                                       x + width,
                                       y + waveHeight);

                // Bottom edge runs from x + waveWidth back to x, so the closing side rises from
                // (x, bottom line) to the top start at x + 2*|shift|.
                graphicsPath.AddBezier(x + waveWidth,
                                       y + height - waveHeight,
                                       x + 3f * waveWidth / 4f,
                                       y + height + 2f * waveHeight,
                                       x + 3f * waveWidth / 4f,
                                       y + height - 4f * waveHeight,
                                       x + waveWidth / 2f,
                                       y + height - waveHeight);

                graphicsPath.AddBezier(x + waveWidth / 2f,
                                       y + height - waveHeight,
                                       x + 1f * waveWidth / 4f,
                                       y + height + 2f * waveHeight,
                                       x + 1f * waveWidth / 4f,
                                       y + height - 4f * waveHeight,
                                       x,
                                       y + height - waveHeight);

                graphicsPath.CloseFigure();
            }
        }

        return graphicsPath;
    }
}
