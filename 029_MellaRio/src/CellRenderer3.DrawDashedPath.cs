/*
 * Draws major and minor tick marks along a chart axis onto a canvas, optionally repeating the pass
 * shifted up by a vertical offset. DrawDashedPath takes the axis end points from ChartLabelLayout,
 * derives the axis angle and the step between categories, then walks from one end to the other.
 * ResolveTickMarkSides turns each tick style into two side flags, IsTickInRange ends each walk,
 * and DrawTickMark draws each mark as a line styled by the primary axis. An offset is applied by
 * shifting the local corners array in place.
 */
using System;
using System.Drawing;

internal partial struct CellRenderer3
{
    /// <summary>
    /// Draws the major and minor tick marks along the axis described by the layout.
    /// </summary>
    /// <param name="canvas">Target canvas</param>
    /// <param name="layout">Chart layout holding the axis</param>
    /// <param name="offset">Vertical offset of a second pass; 0 for none</param>
    /// <param name="count">Number of categories on the axis</param>
    private static void DrawDashedPath(Canvas canvas, ChartLayout layout, int offset, int count)
    {
        ChartView view = layout.Model();
        view.GetGridStyle();
        // Fill sets the major style and PrintRange the minor style, so when both are None nothing
        // would be drawn.
        if (layout.Fill() == PaneKind.None && layout.PrintRange() == PaneKind.None)
            return;
        if (!layout.PrimaryAxis().IsVisible())
            return;

        // includeLast picks the divisor: with count 5 the axis gets 5 steps when set, otherwise 4
        // steps, which places marks on both ends.
        bool includeLast = layout.IsBetweenCategories() || layout.Model().IsPrinting();
        PointF[] corners;
        if (layout.Connection() != ElementKind.Edge)
        {
            corners = ChartLabelLayout.GetRotatedCorners(view);
        }
        else
        {
            // Edge connection always divides by the full category count.
            corners = ChartLabelLayout.GetEdgeCorners(view);
            includeLast = true;
        }

        // Gives the axis angle from horizontal in the range 0 to 90 degrees from the absolute
        // slope; a vertical segment is set to PI/2 directly to avoid dividing by zero. Corners
        // (0,0) and (100,100) give atan(1), which becomes 45 degrees.
        double radians = corners[1].X == corners[0].X
            ? Math.PI / 2
            : Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        int angle = DrawingUtils.RoundHalfUp(180d * radians / Math.PI);
        // The rounded angle is compared with DrawingUtils.DefaultHeight to choose whether X or Y
        // is range-checked and which way the marks point.
        bool horizontal = angle <= DrawingUtils.DefaultHeight;

        int divisions = count;
        if (!includeLast)
        {
            divisions = count - 1;
            // A single category would give zero divisions, so the divisor is raised to 1.
            if (divisions == 0)
                divisions = 1;
        }

        // With a negative legend width and a positive offset, the one pass is drawn at the shifted
        // position and offset is cleared so the loop does not shift again.
        if (view.GetLegendWidth() < 0 && offset > 0)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }

        // Runs once at the original corners and a second time shifted up by offset only when
        // offset is still positive.
        while (true)
        {
            bool majorFirst, majorSecond;
            ResolveTickMarkSides(view, layout.Fill(), horizontal, out majorFirst, out majorSecond);

            PointF start = corners[0];
            PointF end = corners[1];
            // FitToPage reverses the walk so marks are laid out from the second corner.
            if (layout.FitToPage())
            {
                start = corners[1];
                end = corners[0];
            }

            float stepX = (end.X - start.X) / divisions;
            float stepY = (end.Y - start.Y) / divisions;
            // A zero-length axis returns here, because positions that never move would never leave
            // the range.
            if (stepX == 0f && stepY == 0f)
                return;

            // major tick marks
            float posX = start.X;
            float posY = start.Y;
            while (horizontal
                ? IsTickInRange(posX, start.X, end.X)
                : IsTickInRange(posY, start.Y, end.Y))
            {
                if (majorFirst)
                    DrawTickMark(canvas, layout, horizontal, true, posX, posY, layout.LabelPrecision());
                if (majorSecond)
                    DrawTickMark(canvas, layout, horizontal, false, posX, posY, layout.LabelPrecision());
                // FirstPageNumber multiplies the step, so a value of 2 places a major mark on
                // every other division.
                posX += layout.FirstPageNumber() * stepX;
                posY += layout.FirstPageNumber() * stepY;
            }

            // minor tick marks
            bool minorFirst, minorSecond;
            ResolveTickMarkSides(view, layout.PrintRange(), horizontal, out minorFirst, out minorSecond);

            // Minor marks start half a major step in so they fall between major marks: with
            // start.X 0, stepX 40 and a multiplier of 1 they land at 20, 60, 100 and so on.
            posX = start.X + layout.FirstPageNumber() * stepX / 2f;
            posY = start.Y + layout.FirstPageNumber() * stepY / 2f;
            while (horizontal
                ? IsTickInRange(posX, start.X, end.X)
                : IsTickInRange(posY, start.Y, end.Y))
            {
                if (minorFirst)
                    DrawTickMark(canvas, layout, horizontal, true, posX, posY, layout.LabelDigits());
                if (minorSecond)
                    DrawTickMark(canvas, layout, horizontal, false, posX, posY, layout.LabelDigits());

                if (layout.Fill() == PaneKind.None)
                {
                    // without major marks the minor marks also take the major positions
                    posX += layout.FirstPageNumber() * stepX / 2f;
                    posY += layout.FirstPageNumber() * stepY / 2f;
                    // The coordinate that runs along the axis is range-checked here.
                    if (horizontal
                        ? IsTickInRange(posX, start.X, end.X)
                        : IsTickInRange(posY, start.Y, end.Y))
                    {
                        if (minorFirst)
                            DrawTickMark(canvas, layout, horizontal, true, posX, posY, layout.LabelDigits());
                        if (minorSecond)
                            DrawTickMark(canvas, layout, horizontal, false, posX, posY, layout.LabelDigits());
                    }
                    // Undoes the extra half step so the next advance keeps the minor marks on
                    // their midpoints.
                    posX -= layout.FirstPageNumber() * stepX / 2f;
                    posY -= layout.FirstPageNumber() * stepY / 2f;
                }

                posX += layout.FirstPageNumber() * stepX;
                posY += layout.FirstPageNumber() * stepY;
            }

            if (offset <= 0)
                return;

            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Determines on which sides of the axis the marks of a tick style are drawn.
    /// </summary>
    private static void ResolveTickMarkSides(ChartView view, PaneKind kind, bool horizontal,
        out bool firstSide, out bool secondSide)
    {
        // None or any other kind leaves both flags false.
        firstSide = false;
        secondSide = false;
        switch (kind)
        {
            case PaneKind.Cross:
                firstSide = true;
                secondSide = true;
                break;
            // Inside draws on the primary side, Outside on the opposite side, and Cross on both.
            case PaneKind.Inside:
                if (IsPrimaryTickSide(view, horizontal))
                    firstSide = true;
                else
                    secondSide = true;
                break;
            case PaneKind.Outside:
                if (IsPrimaryTickSide(view, horizontal))
                    secondSide = true;
                else
                    firstSide = true;
                break;
        }
    }

    private static bool IsPrimaryTickSide(ChartView view, bool horizontal)
    {
        // A horizontal axis counts as primary when the legend width is not negative; otherwise
        // rotation decides, being primary below 90 or from 225 up to 270.
        if (horizontal)
            return view.GetLegendWidth() >= 0;

        int rotation = view.ShadowSize();
        return rotation < 90 || (rotation >= 225 && rotation < 270);
    }

    /// <summary>
    /// Checks whether a tick position lies between the two ends of the axis.
    /// </summary>
    private static bool IsTickInRange(float value, float from, float to)
    {
        if (from <= value && value <= to)
            return true;
        if (from >= value && value >= to)
            return true;
        // Accepts values that round to an end point, so floating-point drift from repeated
        // additions, such as 100.0001 against an end of 100, still draws the last mark.
        return Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }

    /// <summary>
    /// Draws one tick mark. On a horizontal axis the first side is above the axis,
    /// on any other axis it is to the right of it.
    /// </summary>
    private static void DrawTickMark(Canvas canvas, ChartLayout layout, bool horizontal, bool firstSide,
        float x, float y, float length)
    {
        if (horizontal)
        {
            if (firstSide)
                LineStyleRenderer.DrawLineCoords(canvas, x, y - length, x, y, layout.PrimaryAxis());
            else
                LineStyleRenderer.DrawLineCoords(canvas, x, y, x, y + length, layout.PrimaryAxis());
        }
        else
        {
            // On a non-horizontal axis the first side extends toward larger X by length and the
            // second toward smaller X.
            if (firstSide)
                LineStyleRenderer.DrawLineCoords(canvas, x, y, x + length, y, layout.PrimaryAxis());
            else
                LineStyleRenderer.DrawLineCoords(canvas, x - length, y, x, y, layout.PrimaryAxis());
        }
    }
}
