/*
 * Draws the value labels of a logarithmic axis along a line segment whose two endpoints come from
 * LayoutPlanner. A vertical shift is derived from the ruler axis's offset, threshold and minimum,
 * and it can add a shifted axis line and move the labels with it. The segment is split into one
 * equal step per value, and a label box is placed in each step. Placement depends on whether the
 * segment is horizontal, at most 45 degrees or steeper, and on the side chosen by BorderSize and
 * scaling. A dashed line is drawn last using the same shift and value count.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal partial struct LabelRenderer
{
    internal static void DrawLabels(Canvas canvas, LogarithmicAxis axis)
    {
        // With empty overlay bounds the method returns before doing anything, so not even the
        // dashed line is drawn.
        if (axis.Owner2().OverlayHost().IsBoundsEmpty())
        {
            return;
        }
        PagePreview preview = axis.Owner2();
        preview.HeaderBandHost();
        System.Drawing.PointF[] endpoints = LayoutPlanner.ComputeEndpoints(preview);
        LogarithmicAxis rulerAxis = preview.RulerTopHost();
        double offset = rulerAxis.EffectiveOffset();
        double threshold = rulerAxis.EffectiveThreshold();
        double minimum = rulerAxis.EffectiveMinimum();
        bool crossesAtEdge = false;
        // crossesAtEdge is used only in the branch for negative BorderSize, where it stops
        // Opposite labels from being placed above the axis.
        if (rulerAxis.BottomMargin() == rulerAxis.Minimum())
        {
            crossesAtEdge = true;
        }
        // With FitToPage the minimum is measured back from the offset; otherwise it is measured up
        // from the threshold.
        if (rulerAxis.FitToPage())
        {
            minimum = offset - minimum;
        }
        else
        {
            minimum -= threshold;
        }
        // The shift is the minimum's fraction of the offset-to-threshold range, scaled by the
        // header band width and truncated. For example, offset 100, threshold 0 and minimum 25
        // without FitToPage, on a width of 200, give a shift of 50.
        int shift = (int)((minimum / (offset - threshold)) * preview.HeaderBandHost().Width());
        // A shift of 0 draws no shifted line, which avoids drawing the same line twice.
        if (shift != 0)
        {
            axis.MajorAxis().DrawLine(endpoints[0].X, endpoints[0].Y - shift,
                                     endpoints[1].X, endpoints[1].Y - shift);
        }
        // A non-negative BorderSize also draws the unshifted line and puts the labels below or
        // beside the axis.
        if (preview.BorderSize() >= 0)
        {
            axis.MajorAxis().DrawLine(endpoints[0].X, endpoints[0].Y,
                                     endpoints[1].X, endpoints[1].Y);
        }
        // For Opposite scaling, the anchors move by the same shift so the labels follow the
        // shifted line.
        if (axis.Scaling() == Alignment6.Opposite)
        {
            endpoints[0].Y -= shift;
            endpoints[1].Y -= shift;
        }
        preview.PageListHost();
        ItemTextFormat format = axis.Painter();
        _ = preview.PageListHost().PrimaryList;
        float labelOffset = axis.Painter().GetPointSize();
        double angle;
        // A vertical segment is given 90 degrees directly, because the slope would divide by zero.
        // Otherwise the angle is the absolute slope, in [0, π/2).
        if (endpoints[1].X == endpoints[0].X)
        {
            angle = 90 * System.Math.PI / 180;
        }
        else
        {
            angle = System.Math.Atan(System.Math.Abs((float)(endpoints[0].Y
                    - endpoints[1].Y) / (endpoints[1].X - endpoints[0].X)));
        }
        // Each value gets an equal share of the segment; for example, x from 0 to 300 with 6
        // values gives a stepX of 50.
        float stepX = (float)(endpoints[1].X
                              - endpoints[0].X) / axis.values.Count;
        float stepY = (float)(endpoints[1].Y
                              - endpoints[0].Y) / axis.values.Count;

        for (int position = 0; position < axis.values.Count; position++)
        {
            int valueIndex = position;
            // FitToPage on this axis reverses the order, so position 0 shows the last value.
            if (axis.FitToPage())
            {
                valueIndex = axis.values.Count - 1 - position;
            }
            string text = "";
            text = FormatAxisValue(axis, axis.values[valueIndex]);
            if (axis.Scaling() == Alignment6.Hidden)
            {
                continue;
            }
            // Only every Copies()-th value gets a label, counted by value index; with Copies 3,
            // indexes 0, 3 and 6 are labelled.
            if (valueIndex % axis.Copies() != 0)
            {
                continue;
            }
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0, 0, 0, 0);
            if (preview.BorderSize() >= 0)
            {
                if (endpoints[0].Y == endpoints[1].Y)
                {
                    // A negative step means the segment runs right to left, so the box starts at
                    // the far end of its step.
                    bounds.X = stepX < 0
                        ? endpoints[0].X + (position + 1) * stepX
                        : endpoints[0].X + position * stepX;
                    bounds.Y = endpoints[0].Y + labelOffset;
                    bounds.Width = System.Math.Abs(stepX);
                    bounds.Height = axis.topMargin;
                }
                else
                {
                    // This constant is π/4. Slopes up to 45 degrees keep the label under its step,
                    // as on a horizontal axis.
                    if (angle <= 0.7853981633974483)
                    {
                        bounds.X = stepX < 0
                            ? endpoints[0].X + (position + 1) * stepX
                            : endpoints[0].X + position * stepX;
                        bounds.Y = stepY > 0
                            ? endpoints[0].Y + (position + 1) * stepY
                            : endpoints[0].Y + position * stepY;
                        bounds.Width = System.Math.Abs(stepX);
                        bounds.Height = axis.topMargin;
                    }
                    else
                    {
                        bounds.X = stepY > 0
                            ? endpoints[0].X + position * stepX
                            : endpoints[0].X + (position + 1) * stepX;
                        // On steep axes the box sits beside the step, pushed out by labelOffset
                        // times sin(angle). When it goes to the left, it also moves back by its
                        // own width.
                        bounds.X = stepX * stepY <= 0
                            ? bounds.X + labelOffset * (float)System.Math.Sin(angle)
                            : bounds.X - labelOffset * (float)System.Math.Sin(angle) - axis.leftMargin;
                        bounds.Y = stepY > 0
                            ? endpoints[0].Y + position * stepY
                            : endpoints[0].Y + (position + 1) * stepY;
                        // Half of the leftover step height, scaled by sin(angle), is added to
                        // centre the box against its step.
                        bounds.Y += (System.Math.Abs(stepY) - axis.topMargin) *
                                    (float)System.Math.Sin(angle) / 2;
                        bounds.Width = axis.leftMargin;
                        bounds.Height = axis.topMargin;
                    }
                }
            }
            else
            {
                // This branch mirrors the placement above but puts the box above or on the other
                // side of the axis, with the sign tests flipped and topMargin subtracted.
                if (!crossesAtEdge && axis.Scaling() == Alignment6.Opposite)
                {
                    if (endpoints[0].Y == endpoints[1].Y)
                    {
                        bounds.X = stepX > 0
                            ? endpoints[0].X + position * stepX
                            : endpoints[0].X + (position + 1) * stepX;
                        bounds.Y = endpoints[0].Y - axis.topMargin - labelOffset;
                        bounds.Width = System.Math.Abs(stepX);
                        bounds.Height = axis.topMargin;
                    }
                    else
                    {
                        if (angle <= 0.7853981633974483)
                        {
                            bounds.X = stepX < 0
                                ? endpoints[0].X + (position + 1) * stepX
                                : endpoints[0].X + position * stepX;
                            bounds.Y = stepY < 0
                                ? endpoints[0].Y + (position + 1) * stepY
                                : endpoints[0].Y + position * stepY;
                            bounds.Y -= axis.topMargin;
                            bounds.Width = System.Math.Abs(stepX);
                            bounds.Height = axis.topMargin;
                        }
                        else
                        {
                            bounds.X = stepY < 0
                                ? endpoints[0].X + position * stepX
                                : endpoints[0].X + (position + 1) * stepX;
                            bounds.X = stepX * stepY >= 0
                                ? bounds.X + labelOffset * (float)System.Math.Sin(angle)
                                : bounds.X - labelOffset * (float)System.Math.Sin(angle) - axis.leftMargin;
                            bounds.Y = stepY < 0
                                ? endpoints[0].Y + position * stepY
                                : endpoints[0].Y + (position + 1) * stepY;
                            bounds.Y -= (System.Math.Abs(stepY) - axis.topMargin) *
                                        (float)System.Math.Sin(angle) / 2;
                            bounds.Y -= axis.topMargin;
                            bounds.Width = axis.leftMargin;
                            bounds.Height = axis.topMargin;
                        }
                    }
                }
            }
            // These lines override every branch, so each box is leftMargin wide and topMargin
            // high; the branches decide only X and Y.
            bounds.Width = axis.leftMargin;
            bounds.Height = axis.topMargin;
            DrawRotatedText(canvas, System.Drawing.Rectangle.Round(bounds),
                            text, format.Depth(),
                            format.Font(),
                            format.ForeColor(), PatternKind.Center,
                            PatternKind.Center);
        }
        // The dashed line comes after all the labels and is drawn even when Hidden scaling skipped
        // every one.
        DrawDashedLine(canvas, axis, shift, axis.values.Count);
    }
}
