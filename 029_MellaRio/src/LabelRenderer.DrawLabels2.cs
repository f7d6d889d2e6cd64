/*
 * Draws the value labels and tick marks of a vertical axis onto a canvas for a page preview.
 * DrawLabels2 takes the band's rotated corners and draws the axis line, plus a second line shifted
 * by an offset derived from the ruler's range. It then places one rotated label per axis value in
 * equal slots and passes the offset to DrawBranches. DrawBranches and DrawTicks draw major and
 * minor tick marks along the band's inset height, and repeat them once at the shifted line when
 * the offset is positive. IsWithinAxis bounds every tick loop and tolerates floating-point drift
 * at the ends.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
    private static void DrawLabels2(Canvas canvas, LogarithmicAxis axis)
    {
        PagePreview preview = axis.Owner2();
        ShapeStyle band = preview.HeaderBandHost();
        PointF[] corners = LayoutPlanner.ComputeRotatedCorners(preview);
        LayoutPlanner.ComputeAnchorPoint(preview);

        // Worked example with LeftMargin 100, BottomMargin 0 and Minimum 25: crossing is 75 when
        // FitToPage is set and 25 otherwise.
        double crossing;
        if (preview.RulerTopHost().FitToPage())
            crossing = preview.RulerTopHost().LeftMargin() - preview.RulerTopHost().Minimum();
        else
            crossing = preview.RulerTopHost().Minimum() - preview.RulerTopHost().BottomMargin();

        // Scales the crossing as a fraction of the ruler span onto the band width and truncates it
        // to an int, so with width 200 the crossings above give offsets of 150 and 50.
        int offset = (int)(crossing / (preview.RulerTopHost().LeftMargin() - preview.RulerTopHost().BottomMargin()) * band.Width());
        // A zero offset would coincide with the axis line drawn below, so no second line is drawn.
        if (offset != 0)
            axis.MajorAxis().DrawLine(corners[0].X + offset, corners[0].Y, corners[0].X + offset, corners[0].Y - band.Inset());

        if (preview.BorderSize() >= 0)
            axis.MajorAxis().DrawLine(corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - band.Inset());

        // Only the label positions follow the shifted line. DrawBranches computes its corners
        // again and receives the unshifted offset.
        if (axis.Scaling() == Alignment6.NextToAxis)
            corners[0].X += offset;

        ArrayList values = axis.values;
        float indent = axis.Painter().GetPointSize();
        float halfHeight = axis.topMargin / 2f;
        PatternKind horizontal = PatternKind.Right;
        // The label box ends one font point size to the left of the axis, and the text inside it
        // is right-aligned.
        float left = corners[0].X - axis.leftMargin - indent;
        ItemTextFormat format = axis.Painter();
        ArrayList nodes = axis.Owner2().PageListHost().PrimaryList;
        // Node names are used only in auto-text mode with a non-empty list. Values past the end of
        // the list get an empty name and no value.
        bool useNodes = format.IsAutoText && nodes.Count > 0;

        int maximum = (int)axis.LeftMargin();
        int minimum = (int)axis.BottomMargin();
        ValueRange range = axis.Kind();
        // Splits the inset height into one more slot than the unit difference between maximum and
        // minimum. With an inset of 100 and a difference of 4, that makes 5 slots of 20.
        int stepCount = GetUnitDifference(range, maximum, minimum, axis.Owner2().IsDirty()) + 1;
        float stepHeight = band.Inset() / stepCount;

        for (int index = 0; index < values.Count; index++)
        {
            int value = Convert.ToInt32(axis.values[index]);
            int step = GetUnitDifference(range, value, minimum, axis.Owner2().IsDirty());
            float position = (float)(stepHeight * step);
            // Centres the label in its slot, so with slots of 20 a value 2 units above the minimum
            // sits at 40 + 10 = 50.
            position += stepHeight / 2f;

            float y;
            // FitToPage measures the position down from the top of the band. Otherwise it measures
            // up from the corner.
            if (axis.FitToPage())
                y = (float)(corners[0].Y - band.Inset() + position);
            else
                y = (float)(corners[0].Y - position);

            // When Scaling is None, no label is drawn, but the tick marks are still drawn after
            // the loop.
            if (axis.Scaling() == Alignment6.None)
                continue;
            // Only every Copies-th value gets a label, starting with index 0.
            if (index % axis.Copies() != 0)
                continue;

            string text;
            Color color = format.ForeColor();
            if (useNodes)
            {
                string name = index < nodes.Count ? ((ModelNode)nodes[index]).GetName() : "";
                bool hasValue = index < nodes.Count && ((ModelNode)nodes[index]).HasValue();
                text = CellTextRenderer.FormatValue(preview.RendererHost(), axis.values[index], name, hasValue);
                color = CellTextRenderer.PickHighlightColor(axis.values[index], name, color);
            }
            else
            {
                text = FormatAxisValue(axis, axis.values[index]);
                color = CellTextRenderer.PickHighlightColor(axis.values[index], format.Caption(), color);
            }

            // The box is topMargin tall and centred vertically on y.
            RectangleF bounds = new RectangleF(left, y - halfHeight, axis.leftMargin, axis.topMargin);
            DrawRotatedText(canvas, Rectangle.Round(bounds), text, format.Depth(), format.Font(), color, horizontal, PatternKind.Center);
        }

        DrawBranches(canvas, offset, axis);
    }

    /// <summary>
    /// Draws evenly divided tick marks. Major ticks fall every FirstPageNumber() divisions, and
    /// each minor tick falls halfway between two majors. Both kinds are ColumnCount long, with
    /// inside ticks to the right of the line and outside ticks to the left.
    /// </summary>
    private static void DrawTicks(Canvas canvas, LogarithmicAxis axis, int offset, int divisions)
    {
        PagePreview preview = axis.Owner2();
        ShapeStyle band = preview.HeaderBandHost();

        if (axis.TickAlignment() == PaneKind.None && axis.PrintRange() == PaneKind.None)
            return;
        if (!axis.MajorAxis().HasVisibleLine())
            return;

        PointF[] corners = LayoutPlanner.ComputeRotatedCorners(preview);
        // Runs once, or a second time at the shifted line when the offset is positive. Setting the
        // offset to zero ends it after that pass.
        while (true)
        {
            PaneKind majorKind = axis.TickAlignment();
            bool majorInside = majorKind == PaneKind.Cross || majorKind == PaneKind.Inside;
            bool majorOutside = majorKind == PaneKind.Cross || majorKind == PaneKind.Outside;

            PaneKind minorKind = axis.PrintRange();
            bool minorInside = minorKind == PaneKind.Cross || minorKind == PaneKind.Inside;
            bool minorOutside = minorKind == PaneKind.Cross || minorKind == PaneKind.Outside;

            PointF start;
            PointF end;
            // Direction sets where ticks start: at the top when FitToPage is set, otherwise at the
            // corner, moving toward the opposite end.
            if (axis.FitToPage())
            {
                start = new PointF(corners[0].X, corners[0].Y - band.Inset());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - band.Inset());
            }

            // The unit is signed, so y moves toward the end. From 200 to 100 with 10 divisions it
            // is -10, and with FirstPageNumber 2 the majors fall at 200, 180, … 100.
            float unit = (end.Y - start.Y) / divisions;
            float x = start.X;
            float y = start.Y;

            while (IsWithinAxis(y, start.Y, end.Y))
            {
                if (majorInside)
                    axis.MajorAxis().DrawLine(x, y, x + axis.ColumnCount(), y);
                if (majorOutside)
                    axis.MajorAxis().DrawLine(x - axis.ColumnCount(), y, x, y);

                // Halfway back toward the previous major. In the example it is y + 10, so for the
                // first major it lies past the start and is skipped.
                float minorY = y - axis.FirstPageNumber() * unit / 2f;
                if (IsWithinAxis(minorY, start.Y, end.Y))
                {
                    if (minorInside)
                        axis.MajorAxis().DrawLine(x, minorY, x + axis.ColumnCount(), minorY);
                    if (minorOutside)
                        axis.MajorAxis().DrawLine(x - axis.ColumnCount(), minorY, x, minorY);
                }

                y += axis.FirstPageNumber() * unit;
            }

            // The loop above ends one major step past the last major tick. This adds the minor
            // tick that falls before that next, out-of-range, major tick.
            float lastMinorY = y - axis.FirstPageNumber() * unit / 2f;
            if (IsWithinAxis(lastMinorY, start.Y, end.Y))
            {
                if (minorInside)
                    axis.MajorAxis().DrawLine(x, lastMinorY, x + axis.ColumnCount(), lastMinorY);
                if (minorOutside)
                    axis.MajorAxis().DrawLine(x - axis.ColumnCount(), lastMinorY, x, lastMinorY);
            }

            // A zero or negative offset never produces the second pass.
            if (offset <= 0)
                return;

            corners[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Draws major and minor tick marks whose spacing comes from unit differences. Majors step by
    /// the PaperSize interval and minors by the PaperSource interval, each measured from
    /// BottomMargin. Minor ticks are drawn in a separate pass with RowCount length.
    /// </summary>
    private static void DrawBranches(Canvas canvas, int offset, LogarithmicAxis axis)
    {
        PagePreview preview = axis.Owner2();
        ShapeStyle band = preview.HeaderBandHost();

        if (axis.TickAlignment() == PaneKind.None && axis.PrintRange() == PaneKind.None)
            return;
        if (!axis.MajorAxis().HasVisibleLine())
            return;

        PointF[] corners = LayoutPlanner.ComputeRotatedCorners(preview);
        while (true)
        {
            PaneKind majorKind = axis.TickAlignment();
            bool majorInside = majorKind == PaneKind.Cross || majorKind == PaneKind.Inside;
            bool majorOutside = majorKind == PaneKind.Cross || majorKind == PaneKind.Outside;

            PointF start;
            PointF end;
            if (axis.FitToPage())
            {
                start = new PointF(corners[0].X, corners[0].Y - band.Inset());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - band.Inset());
            }

            ValueRange range = axis.Kind();
            double stepCount;
            // Time axes in mode 0 count slots the same way as the labels, one more than the unit
            // difference. Other axes divide by the raw margin span.
            if (axis.Mode2() == 0 && axis.Orientation() == Orientation2.Time)
                stepCount = GetUnitDifference(range, (int)axis.LeftMargin(), (int)axis.BottomMargin(), axis.Owner2().IsDirty()) + 1;
            else
                stepCount = axis.LeftMargin() - axis.BottomMargin();

            float unit = (float)((end.Y - start.Y) / stepCount);
            float x = start.X;
            float y = start.Y;

            while (IsWithinAxis(y, start.Y, end.Y))
            {
                if (majorInside)
                    axis.MajorAxis().DrawLine(x, y, x + axis.ColumnCount(), y);
                if (majorOutside)
                    axis.MajorAxis().DrawLine(x - axis.ColumnCount(), y, x, y);

                // The step comes from the unit difference between BottomMargin and BottomMargin
                // plus one interval. It is the same on every iteration.
                y += unit * GetUnitDifference(range, AddInterval(range, axis.PaperSize(), (int)axis.TopMargin(), (int)axis.BottomMargin(), axis.Owner2().IsDirty()), (int)axis.BottomMargin(), axis.Owner2().IsDirty());
            }

            PaneKind minorKind = axis.PrintRange();
            bool minorInside = minorKind == PaneKind.Cross || minorKind == PaneKind.Inside;
            bool minorOutside = minorKind == PaneKind.Cross || minorKind == PaneKind.Outside;

            x = start.X;
            y = start.Y;
            // The minor pass restarts at the start, so minor ticks can fall on the same positions
            // as major ones.
            while (IsWithinAxis(y, start.Y, end.Y))
            {
                if (minorInside)
                    axis.MajorAxis().DrawLine(x, y, x + axis.RowCount(), y);
                if (minorOutside)
                    axis.MajorAxis().DrawLine(x - axis.RowCount(), y, x, y);

                y += unit * GetUnitDifference(range, AddInterval(range, axis.PaperSource(), (int)axis.RightMargin(), (int)axis.BottomMargin(), axis.Owner2().IsDirty()), (int)axis.BottomMargin(), axis.Owner2().IsDirty());
            }

            if (offset <= 0)
                return;

            corners[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Accepts values between start and end in either order, and also values that round to an
    /// endpoint. For a range from 200 down to 100, 99.9996 fails the range tests but rounds to 100,
    /// so drift does not drop the last tick.
    /// </summary>
    private static bool IsWithinAxis(float value, float start, float end)
    {
        if (start <= value && value <= end)
            return true;
        if (start >= value && value >= end)
            return true;
        if (Math.Round((double)value) == Math.Round((double)start))
            return true;
        return Math.Round((double)value) == Math.Round((double)end);
    }
}
