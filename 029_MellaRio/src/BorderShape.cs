/*
 * Builds the geometry of a straight line element and draws that element with anti-aliasing. The
 * path method reads the arrow styles of both ends and the line width from element.Spacing(). It
 * then sorts the element into a vertical, horizontal or diagonal case by comparing the element's
 * width and height with the line width. In each case it pulls in or shifts the segment's ends by
 * amounts that depend on the arrow style, and element.arua sets which end comes first. The
 * parameterless override saves the canvas smoothing mode, turns on anti-aliasing, calls a
 * five-argument overload unless avfu() is true, then restores the saved mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Renders a DiagramShape as one line segment. The constructor adds no state of its own.
/// </summary>
internal class BorderShape : ElementRenderer
{
    internal BorderShape(Canvas context, float originX, float originY, DiagramShape element)
        : base(context, originX, originY, element)
    {
    }

    /// <summary>
    /// Returns a path with at most one line segment. The path is empty when avfu() is true, when
    /// the style is not handled, or when arua is outside 1 to 4. Only rect.Width and rect.Height
    /// are read; the position comes from element.X() and element.Y(). The order in which the two
    /// points are added depends on arua, so the same geometry can start at either end.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
    {
        // Both are 0, so left and top below equal element.X() and element.Y().
        float x = 0, y = 0;
        // Triangle is used when neither end has an arrow. When both ends have one, the avgf()
        // style overwrites the avgc() style, so one style, st, drives all the geometry. Example:
        // avgc() Oval and avgf() Open leave st as Open, with hasBegin and hasEnd both true.
        ArrowStyle st = ArrowStyle.Triangle;
        bool hasBegin = false, hasEnd = false;
        if (element.Spacing().avgc() != ArrowStyle.None)
        {
            st = element.Spacing().avgc();
            hasBegin = true;
        }
        if (element.Spacing().avgf() != ArrowStyle.None)
        {
            st = element.Spacing().avgf();
            hasEnd = true;
        }

        GraphicsPath gp = new GraphicsPath();
        // The render override checks this same flag and skips drawing.
        if (element.Spacing().avfu())
            return gp;

        // lineWidth is the threshold that decides the vertical and horizontal cases, and the unit
        // for every inset below. Many branches switch formula at lineWidth 1.
        float lineWidth = element.Spacing().avgb();
        float left = element.X() + x;
        float top = element.Y() + y;
        PointF startPoint = new PointF();
        PointF endPoint = new PointF();

        //vertical line
        if (element.Width() <= lineWidth)
        {
            // Vertical case: the element is no wider than its line, so the segment runs down the
            // middle of rect and spans the element's height.
            float centerX = left + rect.Width / 2;
            if ((st == ArrowStyle.Diamond || st == ArrowStyle.Oval) && hasBegin)
            {
                // Thin lines get 5 × lineWidth, thicker ones 1.5 × lineWidth + 1. Both points move
                // down by this amount, so the length stays the same. Example: lineWidth 2, top 10
                // and height 50 give offset 4, so the line runs from y 14 to y 64.
                float offset = lineWidth <= 1 ? lineWidth * 5 : 1.5f * lineWidth + 1;
                startPoint = new PointF(centerX, top + offset);
                endPoint = new PointF(centerX, top + element.Height() + offset);
            }
            else if (st == ArrowStyle.Open)
            {
                // A thin Open line sits on the left edge rather than the center. A thicker one is
                // shifted down by half the line width.
                if (lineWidth <= 1)
                {
                    startPoint = new PointF(left, top);
                    endPoint = new PointF(left, top + element.Height());
                }
                else
                {
                    startPoint = new PointF(centerX, top + lineWidth / 2);
                    endPoint = new PointF(centerX, top + element.Height() + lineWidth / 2);
                }
            }
            else
            {
                startPoint = new PointF(centerX, top);
                endPoint = new PointF(centerX, top + element.Height());
            }

            // arua 1 or 4 runs top to bottom. Any other value, including 2 and 3, runs bottom to
            // top.
            if (element.arua == 1 || element.arua == 4)
                gp.AddLine(startPoint, endPoint);
            else
                gp.AddLine(endPoint, startPoint);
            return gp;
        }

        //horizontal line
        if (element.Height() <= lineWidth)
        {
            // Horizontal case, reached only when the element is wider than its line but no taller
            // than it. The segment runs across the vertical middle of rect and starts at the full
            // width.
            float centerY = top + rect.Height / 2;
            float startX = left;
            float endX = left + rect.Width;
            if (st == ArrowStyle.Diamond || st == ArrowStyle.Oval)
            {
                // Uses the same formula as the vertical case: lineWidth 0.5 gives 2.5, and
                // lineWidth 3 gives 5.5.
                float offset = lineWidth <= 1 ? lineWidth * 5 : 1.5f * lineWidth + 1;
                // With arrows at both ends, the segment is inset from each side: width 100 and
                // offset 4 give x from left+4 to left+96. With only a begin arrow, the whole
                // segment moves right by offset and keeps its length.
                if (hasBegin && hasEnd)
                {
                    startX = left + offset;
                    endX = left + rect.Width - offset;
                }
                else if (hasBegin)
                {
                    startX = left + offset;
                    endX = left + rect.Width + offset;
                }
                else if (lineWidth <= 1 || st == ArrowStyle.Oval)
                {
                    // Only an end arrow reaches here, because st can be Diamond or Oval only if
                    // one end set it. A thick Diamond end leaves the segment at full width.
                    endX = left + rect.Width - offset;
                }
            }
            else if (st == ArrowStyle.Open && lineWidth > 1)
            {
                // A thick Open style pulls the right end in by half the line width. Thin Open,
                // Triangle and Stealth keep the full width.
                endX = left + rect.Width - lineWidth / 2;
            }
            startPoint = new PointF(startX, centerY);
            endPoint = new PointF(endX, centerY);

            // Here arua 1 or 2 runs left to right. Values 3, 4 and any other run right to left.
            if (element.arua == 1 || element.arua == 2)
                gp.AddLine(startPoint, endPoint);
            else
                gp.AddLine(endPoint, startPoint);
            return gp;
        }

        //diagonal line
        int direction = element.arua;
        // For thin lines this picks the axis of the insets: y when the element is wider than tall,
        // x otherwise.
        bool wide = element.Width() > element.Height();
        // Slots by corner: [0] top-left, [1] bottom-left, [2] top-right, [3] bottom-right, each
        // possibly pulled inward. Only the pair used by the direction is drawn, and unset slots
        // stay at (0,0).
        PointF[] points = new PointF[4];
        switch (st)
        {
            // Triangle fills only the pair that the direction needs. For thin lines, which end is
            // pulled in by 4 × lineWidth depends on hasBegin and hasEnd, where begin is the first
            // point drawn; for direction 3 that is points[3]. Example: wide, direction 1, both
            // arrows, lineWidth 1, top 0 and height 30 give y from 4 to 26.
            case ArrowStyle.Triangle:
                if (direction == 1)
                {
                    // Thick lines ignore hasBegin and hasEnd. Only a tall element moves the start
                    // right by half the line width and lifts the end by a full line width.
                    if (lineWidth > 1)
                    {
                        if (wide)
                        {
                            points[0] = new PointF(left, top);
                            points[3] = new PointF(left + rect.Width, top + rect.Height);
                        }
                        else
                        {
                            points[0] = new PointF(left + lineWidth / 2, top);
                            points[3] = new PointF(left + rect.Width, top + rect.Height - lineWidth);
                        }
                    }
                    else if (wide)
                    {
                        if (hasBegin && hasEnd)
                        {
                            points[0] = new PointF(left, top + 4 * lineWidth);
                            points[3] = new PointF(left + rect.Width, top + rect.Height - 4 * lineWidth);
                        }
                        else if (hasBegin)
                        {
                            points[0] = new PointF(left, top + 4 * lineWidth);
                            points[3] = new PointF(left + rect.Width, top + rect.Height - lineWidth);
                        }
                        else
                        {
                            points[0] = new PointF(left, top);
                            points[3] = new PointF(left + rect.Width, top + rect.Height - 4 * lineWidth);
                        }
                    }
                    else
                    {
                        if (hasBegin && hasEnd)
                        {
                            points[0] = new PointF(left + 4 * lineWidth, top);
                            points[3] = new PointF(left + rect.Width - 4 * lineWidth, top + rect.Height);
                        }
                        else if (hasBegin)
                        {
                            points[0] = new PointF(left + 4 * lineWidth, top);
                            points[3] = new PointF(left + rect.Width - lineWidth, top + rect.Height);
                        }
                        else
                        {
                            points[0] = new PointF(left, top);
                            points[3] = new PointF(left + rect.Width - 4 * lineWidth, top + rect.Height);
                        }
                    }
                }
                else if (direction == 2)
                {
                    if (lineWidth > 1)
                    {
                        points[1] = new PointF(left, top + rect.Height);
                        points[2] = new PointF(left + rect.Width, top);
                    }
                    else if (wide)
                    {
                        if (hasBegin && hasEnd)
                        {
                            points[1] = new PointF(left, top + rect.Height - 4 * lineWidth);
                            points[2] = new PointF(left + rect.Width, top + 4 * lineWidth);
                        }
                        else if (hasBegin)
                        {
                            points[1] = new PointF(left, top + rect.Height - 4 * lineWidth);
                            points[2] = new PointF(left + rect.Width, top);
                        }
                        else
                        {
                            // This start moves one unit right whatever the line width is.
                            points[1] = new PointF(left + 1, top + rect.Height);
                            points[2] = new PointF(left + rect.Width, top + 4 * lineWidth);
                        }
                    }
                    else
                    {
                        if (hasBegin && hasEnd)
                        {
                            points[1] = new PointF(left + 4 * lineWidth, top + rect.Height);
                            points[2] = new PointF(left + rect.Width - 4 * lineWidth, top);
                        }
                        else if (hasBegin)
                        {
                            points[1] = new PointF(left + 4 * lineWidth, top + rect.Height);
                            points[2] = new PointF(left + rect.Width, top);
                        }
                        else
                        {
                            points[1] = new PointF(left + 1, top + rect.Height);
                            points[2] = new PointF(left + rect.Width - 4 * lineWidth, top);
                        }
                    }
                }
                else if (direction == 3)
                {
                    if (lineWidth > 1)
                    {
                        points[0] = new PointF(left + lineWidth / 2, top);
                        points[3] = new PointF(left + rect.Width, top + rect.Height - lineWidth);
                    }
                    else if (wide)
                    {
                        if (hasBegin && hasEnd)
                        {
                            points[0] = new PointF(left, top + 4 * lineWidth);
                            points[3] = new PointF(left + rect.Width, top + rect.Height - 4 * lineWidth);
                        }
                        else if (hasBegin)
                        {
                            points[0] = new PointF(left, top);
                            points[3] = new PointF(left + rect.Width, top + rect.Height - 4 * lineWidth);
                        }
                        else
                        {
                            points[0] = new PointF(left, top + 4 * lineWidth);
                            points[3] = new PointF(left + rect.Width, top + rect.Height - 1);
                        }
                    }
                    else
                    {
                        if (hasBegin && hasEnd)
                        {
                            points[0] = new PointF(left + 4 * lineWidth, top);
                            points[3] = new PointF(left + rect.Width - 4 * lineWidth, top + rect.Height);
                        }
                        else if (hasBegin)
                        {
                            points[0] = new PointF(left + lineWidth, top);
                            points[3] = new PointF(left + rect.Width - 4 * lineWidth, top + rect.Height);
                        }
                        else
                        {
                            points[0] = new PointF(left + 4 * lineWidth, top);
                            points[3] = new PointF(left + rect.Width - lineWidth, top + rect.Height);
                        }
                    }
                }
                else if (direction == 4)
                {
                    if (lineWidth > 1)
                    {
                        points[1] = new PointF(left, top + rect.Height);
                        points[2] = new PointF(left + rect.Width, top);
                    }
                    else if (wide)
                    {
                        if (hasBegin && hasEnd)
                        {
                            points[1] = new PointF(left, top + rect.Height - 4 * lineWidth);
                            points[2] = new PointF(left + rect.Width, top + 4 * lineWidth);
                        }
                        else if (hasBegin)
                        {
                            points[1] = new PointF(left, top + rect.Height);
                            points[2] = new PointF(left + rect.Width, top + 4 * lineWidth);
                        }
                        else
                        {
                            points[1] = new PointF(left, top + rect.Height - 4 * lineWidth);
                            points[2] = new PointF(left + rect.Width, top);
                        }
                    }
                    else
                    {
                        if (hasBegin && hasEnd)
                        {
                            points[1] = new PointF(left + 4 * lineWidth, top + rect.Height);
                            points[2] = new PointF(left + rect.Width - 4 * lineWidth, top);
                        }
                        else if (hasBegin)
                        {
                            points[1] = new PointF(left, top + rect.Height);
                            points[2] = new PointF(left + rect.Width - 4 * lineWidth, top);
                        }
                        else
                        {
                            points[1] = new PointF(left + 4 * lineWidth, top + rect.Height);
                            points[2] = new PointF(left + rect.Width, top);
                        }
                    }
                }
                break;
            // Stealth, Diamond, Oval and Open fill all four corners and do not read hasBegin or
            // hasEnd, so both ends get the same kind of inset.
            case ArrowStyle.Stealth:
                if (lineWidth > 1)
                {
                    points[0] = new PointF(left + lineWidth / 2, top + lineWidth / 2);
                    points[3] = new PointF(left + rect.Width, top + rect.Height);
                    points[1] = new PointF(left, top + rect.Height);
                    points[2] = new PointF(left + rect.Width, top);
                }
                else if (wide)
                {
                    points[0] = new PointF(left, top + 4 * lineWidth);
                    points[3] = new PointF(left + rect.Width, top + rect.Height - 4 * lineWidth);
                    points[1] = new PointF(left, top + rect.Height - 4 * lineWidth);
                    points[2] = new PointF(left + rect.Width, top + 4 * lineWidth);
                }
                else
                {
                    points[0] = new PointF(left + 4 * lineWidth, top);
                    points[3] = new PointF(left + rect.Width - 4 * lineWidth, top + rect.Height);
                    points[1] = new PointF(left + 4 * lineWidth, top + rect.Height);
                    points[2] = new PointF(left + rect.Width - 4 * lineWidth, top);
                }
                break;
            // A thin Diamond insets every corner by 4 × lineWidth on both axes, whereas thin
            // Stealth and Open inset along one axis only.
            case ArrowStyle.Diamond:
                if (lineWidth > 1)
                {
                    points[0] = new PointF(left + lineWidth / 2, top + lineWidth / 2);
                    points[3] = new PointF(left + rect.Width, top + element.Height());
                    points[1] = new PointF(left, top + rect.Height);
                    points[2] = new PointF(left + rect.Width, top);
                }
                else
                {
                    points[0] = new PointF(left + 4 * lineWidth, top + 4 * lineWidth);
                    // Every corner is pulled in by 4 * lineWidth on y, so the bottom point sits
                    // above the bottom edge by that amount.
                    points[3] = new PointF(left + rect.Width - 4 * lineWidth, top + element.Height() - 4 * lineWidth);
                    points[1] = new PointF(left + 4 * lineWidth, top + rect.Height - 4 * lineWidth);
                    points[2] = new PointF(left + rect.Width - 4 * lineWidth, top + 4 * lineWidth);
                }
                break;
            case ArrowStyle.Oval:
                if (lineWidth > 1)
                {
                    points[0] = new PointF(left + lineWidth / 2, top + lineWidth / 2);
                    // A thick Oval pulls the bottom-right corner in by 1.5 × lineWidth + 1, as in
                    // the straight cases: lineWidth 2 gives 4 on each axis.
                    points[3] = new PointF(left + rect.Width - 1.5f * lineWidth - 1, top + rect.Height - 1.5f * lineWidth - 1);
                    points[1] = new PointF(left, top + rect.Height);
                    points[2] = new PointF(left + rect.Width, top);
                }
                else
                {
                    // A thin Oval insets every corner by 5 × lineWidth on both axes, the same
                    // thin-line offset as the straight cases: lineWidth 1 moves each corner 5
                    // units toward the center.
                    points[0] = new PointF(left + 5 * lineWidth, top + 5 * lineWidth);
                    points[3] = new PointF(left + rect.Width - 5 * lineWidth, top + rect.Height - 5 * lineWidth);
                    points[1] = new PointF(left + 5 * lineWidth, top + rect.Height - 5 * lineWidth);
                    points[2] = new PointF(left + rect.Width - 5 * lineWidth, top + 5 * lineWidth);
                }
                break;
            case ArrowStyle.Open:
                if (lineWidth > 1)
                {
                    points[0] = new PointF(left + lineWidth / 2, top + lineWidth / 2);
                    points[3] = new PointF(left + rect.Width - lineWidth / 2, top + rect.Height - lineWidth / 2);
                    // Only direction 4 on a wide element raises the bottom-left point, which is
                    // where that direction's line ends.
                    if (direction == 4 && wide)
                        points[1] = new PointF(left, top + rect.Height - 4 * lineWidth);
                    else
                        points[1] = new PointF(left, top + rect.Height);
                    points[2] = new PointF(left + rect.Width, top);
                }
                else if (wide)
                {
                    points[0] = new PointF(left, top + 4 * lineWidth);
                    points[3] = new PointF(left + rect.Width, top + rect.Height - 4 * lineWidth);
                    points[1] = new PointF(left, top + rect.Height - 4 * lineWidth);
                    points[2] = new PointF(left + rect.Width, top + 4 * lineWidth);
                }
                else
                {
                    points[0] = new PointF(left + 4 * lineWidth, top);
                    points[3] = new PointF(left + rect.Width - 4 * lineWidth, top + rect.Height);
                    points[1] = new PointF(left + 4 * lineWidth, top + rect.Height);
                    points[2] = new PointF(left + rect.Width - 4 * lineWidth, top);
                }
                break;
            // Any other style returns the empty path with no segment.
            default:
                return gp;
        }

        // Joins the chosen pair. Directions 3 and 4 add the same points as 1 and 2 in reverse
        // order.
        switch (direction)
        {
            case 1:
                gp.AddLine(points[0], points[3]);
                break;
            case 2:
                gp.AddLine(points[1], points[2]);
                break;
            case 3:
                gp.AddLine(points[3], points[0]);
                break;
            case 4:
                gp.AddLine(points[2], points[1]);
                break;
        }
        return gp;
    }

    /// <summary>
    /// Draws the element with anti-aliasing and leaves the canvas smoothing mode as it was found.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        // The mode is read before it is changed so the last call can put it back. Without that,
        // elements drawn later on the same canvas would inherit anti-aliasing.
        SmoothingMode smoothingMode = canvas.__nb17ef6d19c7a5b1ee83b907c();
        canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        if (!element.Spacing().avfu())
        {
            // Passes the size of the current frame from CurrentFrame(). This five-argument
            // overload is a different method from the two declared in this class.
            this.__n5feceb66ffc86f38d952786c(canvas, originX, originY, element.CurrentFrame().Width, element.CurrentFrame().Height);
        }
        // The restore also runs when avfu() skipped the drawing.
        canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
