/*
 * Lays out horizontal bars for one chart series and then places and draws their data labels.
 * BuildLayoutEntries picks the category and value axes from the series' axis kind and hands off to
 * LayoutBars when the category axis is horizontal. Otherwise it divides the plot height into
 * category slots, computes and clips a rectangle per point, and sets the point's bounds through
 * ApplyBorderInset. It records each drawn point as an object[4] entry. RenderLayoutEntries later
 * reads those entries back in the same slot order, and DrawLabel positions each label frame
 * against its bar rectangle.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Returns a list of object[4] entries: series index, point index, clipped RectangleF and
    /// pointsRight. The list is empty when the series is not found among the Bar series on its
    /// axis. Points that are blank, outside the plot vertically or clipped too thin add no entry.
    /// </summary>
    internal static ArrayList BuildLayoutEntries(Canvas context, SheetPreview preview, DataPoint series, Rectangle bounds, float origin, double crossValue, int categoryCount)
    {
        AxisKind axisKind = series.GetAxisKind();
        TokenKind kind = TokenKind.Bar;
        RowCollection rows = preview.GetRowCollection();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = preview.GetRowHeaderBar();
            valueAxis = preview.GetHorizontalScroll();
            seriesCount = rows.CountOf(AxisKind.Primary, kind);
        }
        else
        {
            categoryAxis = preview.GetColumnHeaderBar();
            valueAxis = preview.GetVerticalScroll();
            seriesCount = rows.CountOf(AxisKind.Secondary, kind);
        }

        if (categoryAxis.GetOrientation() == Orientation.Horizontal)
        {
            return LayoutBars(context, preview, series, bounds, origin, crossValue);
        }

        // On a logarithmic value axis, the maximum, minimum and crossing value are moved into log
        // space before they are used to scale bar lengths.
        double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLog(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLog(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToLog(crossValue) : crossValue;

        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList entries = new ArrayList();

        int slots;
        // Between ticks, or when the preview is ready, each category gets a full slot. With
        // categories on the ticks there are categoryCount - 1 intervals, with a floor of 1. For
        // example, 5 categories on ticks over a height of 200 give 4 slots of 50.
        if (categoryAxis.IsBetweenTicks() || preview.IsReady())
        {
            slots = categoryCount;
        }
        else
        {
            slots = categoryCount - 1;
            if (slots == 0)
            {
                slots = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slots;
        int seriesPosition = rows.IndexOf(series, axisKind, new TokenKind[] { kind });
        if (seriesPosition == -1)
        {
            return new ArrayList();
        }

        int seriesIndex = series.GetSeriesIndex();
        PointList points = series.GetPoints();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DrawingElement element = points.GetItem(pointIndex);
            // The slot holds seriesCount bars, minus the shared overlaps, plus one gap. With
            // slotHeight 100, two series, overlap 0 and a gap width of 150%: barHeight = 100 / 3.5
            // ≈ 28.6 and gapHeight ≈ 42.9. Half the gap goes before the first bar, and series
            // position 1 is offset by 28.6.
            float barHeight = (float)slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesPosition * (barHeight - overlapHeight);
            float top = (float)slotHeight * pointIndex + gapHeight / 2f + offset;
            // With categories on the ticks, the bar group is shifted up half a slot so that it
            // centres on the tick.
            if (!categoryAxis.IsBetweenTicks() && !preview.IsReady())
            {
                top -= (float)(slotHeight / 2d);
            }

            // `top` is measured from the bottom of the plot unless the category axis is reversed,
            // so the first category sits at the bottom.
            if (categoryAxis.IsReversed())
            {
                top = bounds.Y + top;
            }
            else
            {
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            // Blank points are skipped only after their slot position is known, so the other
            // points keep their places.
            if (element == null || element.IsBlank())
            {
                continue;
            }

            double value = element.GetValue();
            // The sign of `length` is negative when the value lies beyond the crossing value. For
            // example, with cross 0, value 25, range 0..100 and width 400, length is -100.
            float length = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Width;
            bool isZero = false;
            if (length == 0f)
            {
                isZero = true;
            }

            BarSeries errorBars = series.GetErrorBars();
            // The error-bar anchor starts at the origin, centred on the bar, and is moved by
            // `length` to the bar's end. With length -100 on a normal axis, it lands at origin +
            // 100.
            PointF anchor = new PointF(origin, top + barHeight / 2f);
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (errorBars != null)
            {
                // Custom error bars read per-point plus and minus values, using 0 when a list is
                // shorter than the point index. Fixed values use the same amount on both sides.
                // Percentage takes that share of |value|. Any other type leaves both at 0.
                switch (errorBars.GetValueType())
                {
                    case SeriesKind.Custom:
                        plus = errorBars.GetPlusValues().Count > pointIndex ? errorBars.ToValue(errorBars.GetPlusValues()[pointIndex]) : 0d;
                        minus = errorBars.GetMinusValues().Count > pointIndex ? errorBars.ToValue(errorBars.GetMinusValues()[pointIndex]) : 0d;
                        break;
                    case SeriesKind.FixedValue:
                        plus = errorBars.GetAmount();
                        minus = plus;
                        break;
                    case SeriesKind.Percentage:
                        plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                plusLength = (float)plus / (float)(maximum - minimum) * bounds.Width;
                minusLength = (float)minus / (float)(maximum - minimum) * bounds.Width;
                if (valueAxis.IsReversed())
                {
                    anchor.X += length;
                }
                else
                {
                    anchor.X -= length;
                }

                errorBars.Draw(anchor, plusLength, minusLength);
            }

            float left = origin;
            // Continuing the example on a normal axis: length -100 becomes 100 and `left` stays at
            // the origin, so the bar grows rightward. A positive length instead moves `left` back
            // by the length.
            if (valueAxis.IsReversed())
            {
                if (length < 0f)
                {
                    length = -length;
                    left -= length;
                }
            }
            else
            {
                if (length < 0f)
                {
                    length = -length;
                }
                else
                {
                    left -= length;
                }
            }

            // The width gets one extra pixel. The rectangle is then clipped at the plot's left
            // edge, and at the right edge only when it overshoots by more than one pixel.
            RectangleF rect = new RectangleF(left, top, (float)length + 1f, barHeight);
            if (rect.X < bounds.X)
            {
                rect.Width -= bounds.X - rect.X;
                rect.X = (float)bounds.X;
            }

            if (rect.Right > bounds.Right + 1)
            {
                rect.Width -= rect.Right - bounds.Right;
            }

            // Bars lying wholly above or below the plot are dropped. Partly visible bars are
            // trimmed to the plot height.
            if (!(rect.Bottom >= bounds.Y) || !(rect.Y <= bounds.Bottom))
            {
                continue;
            }

            if (rect.Y < bounds.Y)
            {
                rect.Height -= bounds.Y - rect.Y;
                rect.Y = (float)bounds.Y;
            }
            else if (rect.Bottom > bounds.Bottom)
            {
                rect.Height -= rect.Bottom - bounds.Bottom;
            }

            // A trimmed bar must keep roughly a third of its height. With barHeight 28 the
            // threshold is (28 - 1) / 3 = 9, so a visible height below 8 is dropped.
            if (!(rect.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            // Zero-length bars still get a label entry, but their element bounds are not set.
            if (!isZero)
            {
                ApplyBorderInset(context, element, rect, origin, valueAxis);
            }

            // A bar starting left of the origin points left. A zero value has no extent, so its
            // direction follows the value axis orientation.
            bool pointsRight;
            if (rect.X < origin)
            {
                pointsRight = false;
            }
            else if (value != 0d)
            {
                pointsRight = true;
            }
            else
            {
                pointsRight = !valueAxis.IsReversed();
            }

            // The entry's slot order is the contract with RenderLayoutEntries, which casts each
            // slot back by position.
            object[] entry = new object[4];
            entry[0] = seriesIndex;
            entry[1] = pointIndex;
            entry[2] = rect;
            entry[3] = pointsRight;
            entries.Add(entry);
        }

        return entries;
    }

    /// <summary>
    /// Gives the element its full rectangle when it has a fill or a visible style, and the fill
    /// canvas the same rectangle. The style set gets a rectangle shrunk by half its stroke width in
    /// width and height. `bounds` is a RectangleF copy, so this shrink does not reach the caller's
    /// rectangle.
    /// </summary>
    private static void ApplyBorderInset(Canvas context, DrawingElement element, RectangleF bounds, float origin, AxisRange valueAxis)
    {
        if ((int)element.GetCanvas().GetFillType() != 0 || element.GetStyleSet().IsVisible())
        {
            element.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }

        GeometryHelper.Normalize(element);
        if ((int)element.GetCanvas().GetFillType() != 0)
        {
            element.GetCanvas().SetBounds(bounds);
        }

        bounds.Width -= element.GetStyleSet().GetWidth() / 2f;
        bounds.Height -= element.GetStyleSet().GetWidth() / 2f;
        element.GetStyleSet().SetBounds(bounds);
    }

    /// <summary>
    /// Skips all drawing when the plot bounds are degenerate. The axis is chosen by axis kind
    /// exactly as in BuildLayoutEntries, so labels are measured against the same category axis.
    /// </summary>
    internal static void RenderLayoutEntries(Canvas context, SheetPreview preview, Rectangle bounds, ArrayList entries)
    {
        if (DrawingUtils.IsDegenerate(bounds))
        {
            return;
        }

        RowCollection rows = preview.GetRowCollection();
        for (int i = 0; i < entries.Count; i++)
        {
            object[] entry = (object[])entries[i];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            RectangleF rect = (RectangleF)entry[2];
            bool pointsRight = (bool)entry[3];
            DataPoint series = rows.GetItem(seriesIndex);
            AxisRange axis;
            if (series.GetAxisKind() == AxisKind.Primary)
            {
                axis = preview.GetRowHeaderBar();
            }
            else
            {
                axis = preview.GetColumnHeaderBar();
            }

            DrawLabel(context, axis, rows, seriesIndex, pointIndex, rect, pointsRight, bounds.Width);
        }
    }

    /// <summary>
    /// Vertically centres the label on the bar. A BestFit position is resolved from the series kind
    /// before the horizontal placement.
    /// </summary>
    private static void DrawLabel(Canvas context, AxisRange axis, RowCollection rows, int seriesIndex, int pointIndex, RectangleF rect, bool pointsRight, int width)
    {
        ILabelStyle labelStyle = rows.GetItem(seriesIndex).GetPoints().GetItem(pointIndex).GetLayout();
        SizeF size = LabelRenderer.MeasureLabel(context, axis, rows, seriesIndex, pointIndex, width);
        float left = 0f;
        float top = rect.Y + (rect.Height - size.Height) / 2f;
        FillMode3 position = labelStyle.GetPosition();
        if (position == FillMode3.BestFit)
        {
            position = LabelRenderer.ResolvePosition(rows.GetItem(seriesIndex).GetKind());
        }

        // Center centres on the bar. InsideBase and InsideEnd hug the base or the tip, with small
        // fixed insets. Every other position puts the label outside the tip.
        switch (position)
        {
            case FillMode3.Center:
                left = rect.X + rect.Width / 2f - size.Width / 2f;
                break;
            case FillMode3.InsideBase:
                if (pointsRight)
                {
                    left = rect.X + 5;
                }
                else
                {
                    left = rect.X + rect.Width - size.Width;
                }
                break;
            case FillMode3.InsideEnd:
                if (pointsRight)
                {
                    left = rect.X + rect.Width - size.Width - 1;
                }
                else
                {
                    left = rect.X + 6;
                }
                break;
            default:
                if (pointsRight)
                {
                    left = rect.X + rect.Width + 5;
                }
                else
                {
                    left = rect.X - size.Width;
                }
                break;
        }

        // Keeps the label at least Padding inside the bar's start on the pointing side. For
        // example, with rect.X 100, left 102 and Padding 4: 98 < 100, so left becomes 104.
        if (pointsRight)
        {
            if (left - LabelRenderer.Padding < rect.X)
            {
                left += rect.X - (left - LabelRenderer.Padding);
            }
        }
        else
        {
            if (left + LabelRenderer.Padding + size.Width > rect.Right)
            {
                left -= left + LabelRenderer.Padding + size.Width - rect.Right;
            }
        }

        // The frame takes pixel-rounded bounds and the direction flag. It is updated before the
        // text is drawn into its Area.
        labelStyle.GetFrame().Bounds = new Rectangle(MathHelper.ToPixel(left), MathHelper.ToPixel(top), MathHelper.ToPixelSize(size.Width), MathHelper.ToPixelSize(size.Height));
        labelStyle.GetFrame().SetInside(pointsRight);
        labelStyle.GetFrame().Update();
        LabelRenderer.DrawLabelText(context, axis, rows, seriesIndex, pointIndex, labelStyle.GetFrame().Area);
    }
}
