/*
 * Draws an arc shape as an optional filled pie and an optional outline arc, with start and end
 * angles taken from the shape's first two adjustment values. DrawShape builds each path, turns
 * values into degrees with ToAngle and gets the sweep from GetSweepAngle. Without a positive start
 * value, it uses the quarter from top to right.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcIndicator : ShapeRenderer7 {
    internal ArcIndicator(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style) {
    }

    internal override void DrawShape() {
        // Anti-aliasing applies only to the shape paths, and the previous mode is restored before
        // the label is drawn.
        SmoothingMode previousMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        float left = OriginalLeft;
        float top = OriginalTop;
        float width = Shape.GetBounds().Width;
        RectangleF bounds = new RectangleF(left, top, width, Shape.GetBounds().Height);
        Pen pen = CapRenderer.CreatePen(Shape.GetLine());
        // Both values default to zero, so with a single adjustment the end angle is 0 degrees.
        float startValue = 0f;
        float endValue = 0f;

        if (!Shape.GetFill().IsNone()) {
            GraphicsPath fillPath = new GraphicsPath();
            if (Shape.Adjustments == null) {
                startValue = 0f;
            } else if (Shape.Adjustments.Values.Count <= 0) {
                startValue = 0f;
            } else {
                startValue = Convert.ToSingle(Shape.Adjustments.Values[0]);
                // When a second adjustment exists, it gives the end.
                if (Shape.Adjustments.Values.Count > 1) {
                    endValue = Convert.ToSingle(Shape.Adjustments.Values[1]);
                }
            }

            // With no positive start, the fill is a fixed quarter pie: an arc from 270 degrees
            // (top) sweeping 90 to the right edge, then lines in to the centre and back up to the
            // top middle.
            if (startValue <= 0f) {
                fillPath.AddArc(bounds, 270f, 90f);
                fillPath.AddLine(OriginalLeft + bounds.Width, OriginalTop + bounds.Height / 2f, OriginalLeft + bounds.Width / 2f, OriginalTop + bounds.Height / 2f);
                fillPath.AddLine(OriginalLeft + bounds.Width / 2f, OriginalTop + bounds.Height / 2f, OriginalLeft + bounds.Width / 2f, OriginalTop);
            } else {
                float startAngle = ToAngle(startValue);
                float endAngle = ToAngle(endValue);
                float sweepAngle = GetSweepAngle(startValue, endValue, startAngle, endAngle);
                // The pie bounds are truncated to whole numbers, so fractional positions are
                // dropped.
                Rectangle pieBounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
                fillPath.AddPie(pieBounds, startAngle, sweepAngle);
            }

            Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), fillPath);
            Canvas.FillPath(brush, fillPath);
        }

        if (!Shape.GetLine().IsNone()) {
            GraphicsPath linePath = new GraphicsPath();
            if (Shape.Adjustments == null || Shape.Adjustments.Values.Count <= 0) {
                startValue = 0f;
            } else {
                startValue = Convert.ToSingle(Shape.Adjustments.Values[0]);
                if (Shape.Adjustments.Values.Count > 1) {
                    endValue = Convert.ToSingle(Shape.Adjustments.Values[1]);
                }
            }

            // Same fallback as the fill, but only the top-right quarter arc, without the lines to
            // the centre.
            if (startValue <= 0f) {
                linePath.AddArc(bounds, 270f, 90f);
            } else {
                float startAngle = ToAngle(startValue);
                float endAngle = ToAngle(endValue);
                float sweepAngle = GetSweepAngle(startValue, endValue, startAngle, endAngle);
                linePath.AddArc(bounds, startAngle, sweepAngle);
            }

            Canvas.DrawPath(pen, linePath);
        }

        Canvas.SetSmoothingMode(previousMode);
        DrawLabel();
    }

    /// <summary>
    /// In every branch the range limit divided by its degree count is 60000, so 5.4e+06 gives 90
    /// and 1.08e+07 gives 180. Values below zero or above 2.16e+07 give 0.
    /// </summary>
    private static float ToAngle(float value) {
        if (value >= 0f && value <= 5.4e+06f) {
            return value / 5.4e+06f * 90f;
        }
        if (value >= 5.4e+06f && value <= 1.08e+07f) {
            return value / 1.08e+07f * 180f;
        }
        if (value >= 1.08e+07f && value <= 1.62e+07f) {
            return value / 1.62e+07f * 270f;
        }
        if (value >= 1.62e+07f && value <= 2.16e+07f) {
            return value / 2.16e+07f * 360f;
        }
        return 0f;
    }

    /// <summary>
    /// When start and end fall in different ranges and the end angle is smaller, the sweep wraps:
    /// start 1.62e+07 (270) and end 5.4e+06 (90) give 360 - 180 = 180. Within one range, a smaller
    /// end gives a negative sweep.
    /// </summary>
    private static float GetSweepAngle(float startValue, float endValue, float startAngle, float endAngle) {
        bool sameQuarter =
            (startValue >= 0f && startValue <= 5.4e+06f && endValue >= 0f && endValue <= 5.4e+06f) ||
            (startValue >= 5.4e+06f && startValue <= 1.08e+07f && endValue >= 5.4e+06f && endValue <= 1.08e+07f) ||
            (startValue >= 1.08e+07f && startValue <= 1.62e+07f && endValue >= 1.08e+07f && endValue <= 1.62e+07f) ||
            (startValue >= 1.62e+07f && startValue <= 2.16e+07f && endValue >= 1.62e+07f && endValue <= 2.16e+07f);
        if (!sameQuarter && endAngle - startAngle < 0f) {
            return 360f - Math.Abs(endAngle - startAngle);
        }
        return endAngle - startAngle;
    }
}
