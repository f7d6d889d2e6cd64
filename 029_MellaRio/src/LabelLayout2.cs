/*
 * Computes horizontal bar rectangles for one chart series and later places and draws each bar's
 * data label. LayoutColumns splits the plot height into category slots, offsets the series inside
 * each slot, turns point values into bar lengths measured from the origin, clips the bars to the
 * plot bounds and returns them in an ArrayList of object[4] entries. RenderCachedEntries takes
 * such a list and hands each entry to DrawAlignedLabel, which positions and draws the label by the
 * bar's direction. The entry layout (series index, point index, RectangleF, extends-right flag) is
 * the contract between the two, so LayoutColumns must run first.
 */
using System.Runtime.CompilerServices;
using System;
using System.Linq;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
    {
        /// <summary>
        /// Returns one entry per drawn point, or an empty list when the series is not found among
        /// the bar series of its axis group; a date category axis is handed to LayoutBars instead.
        /// </summary>
        internal static ArrayList LayoutColumns(Canvas context,
            PageRenderer2 renderer, 
            DataSeries2 series, 
            Rectangle bounds, 
            float origin, 
            double crossValue, 
            int categoryCount)
        {
            AxisKind axisGroup = series.AxisGroup();
            TokenKind5 chartType = TokenKind5.Bar;

            SegmentCollection seriesList = renderer.Sheets();


            int seriesCount = seriesList.Count;
            AxisScale3 categoryAxis;
            AxisScale3 valueAxis;
            int groupCount;
            // Series on the X axis group use LeftMargin/TopMargin as category/value axes, all
            // others RightMargin/BottomMargin; groupCount is the number of bar series sharing the
            // slot.
            if (axisGroup != AxisKind.XAxis)
            {
                categoryAxis = renderer.RightMargin();
                valueAxis = renderer.BottomMargin();
                groupCount = seriesList.CountOfType(AxisKind.YAxis,
                    TokenKind5.Bar);
            }
            else
            {
                categoryAxis = renderer.LeftMargin();
                valueAxis = renderer.TopMargin();
                groupCount = seriesList.CountOfType(AxisKind.XAxis,
                    TokenKind5.Bar);
            }
            if (categoryAxis.CategoryType() == Orientation2.Date)
                return LayoutBars(context,
                    renderer,
                    series,
                    bounds,
                    origin,
                    crossValue);

            // On a log axis the min, max and cross value are all converted to log values, so every
            // length below is a fraction of the same log range.
            double maxValue = valueAxis.IsLogScale()
                ? valueAxis.ToLogValue(valueAxis.MaxValue())
                : valueAxis.MaxValue();
            double minValue = valueAxis.IsLogScale()
                ? valueAxis.ToLogValue(valueAxis.MinValue())
                : valueAxis.MinValue();
            crossValue = valueAxis.IsLogScale()
                ? valueAxis.ToLogValue(crossValue)
                : crossValue;
            // Overlap and gap width are percentages; for example 100 becomes 1.0.
            float overlap = series.Overlap() / 
                100f;

            float gapWidth =
                series.GapWidth()/ 
                100f;
            ArrayList result = new ArrayList();
            int slots;
            // When categories sit on tick marks rather than between them, n categories span n - 1
            // intervals; a single category still gets one slot so the division below is not by
            // zero.
            if (categoryAxis.CrossesBetween() || renderer.IsLayoutDirty())
                slots = categoryCount;
            else
            {
                slots = categoryCount - 1;
                if (slots == 0)
                    slots = 1;
            }
            double slotSize = (double)bounds.Height / (double)slots;
            // The series' rank among bar series of the same group decides its vertical offset
            // inside each slot.
            int position = seriesList.IndexOfType(series,
                axisGroup,
                new TokenKind5[] { chartType });
            if (position == -1)
                return new ArrayList();
            int seriesIndex = series.Index();
            PointCollection points = series.Points();
            for (int i = 0; i < points.Count; i++)
            {
                DataPoint point = points.GetPoint(i);
                // Each slot holds groupCount bars, minus overlapped parts, plus one gap. Example:
                // slotSize 60, groupCount 2, overlap 0, gapWidth 1 gives barHeight 60 / 3 = 20,
                // gapSize 20, and for position 1 an offset of 20, so top = 60 * i + 10 + 20.
                float barHeight = (float)slotSize / (groupCount - overlap * (groupCount - 1) + gapWidth);
                float overlapSize = barHeight * overlap;
                float gapSize = barHeight * gapWidth;
                float offset = position * (barHeight - overlapSize);
                float top = (float)slotSize * i + gapSize / 2f + offset;
                // In the on-tick mode the bars are centred on the tick, so they move back by half
                // a slot.
                if (!categoryAxis.CrossesBetween() && !renderer.IsLayoutDirty())
                    top -= (float)(slotSize / 2d);
                // Category positions run top-down when the axis is reversed and bottom-up
                // otherwise, so the normal case flips top from the bottom edge of bounds.
                if (categoryAxis.IsReversed())
                    top = bounds.Y + top;
                else
                    top = bounds.Y + bounds.Height - top - barHeight;
                // The slot position is computed before this check, so blank points still keep
                // their place and only skip drawing.
                if (point == null || point.IsBlank())
                    continue;

                double value = point.Value();
                // Length is scaled by the log-converted axis min and max on a log axis, matching
                // the cross value. A positive length means the value lies below the cross value.
                float length = (float)(crossValue - value) / (float)(maxValue - minValue) * bounds.Width;
                bool isZero = false;
                if (length == 0f)
                    isZero = true;

                DrawingSurface errorBars = series.GetSurface();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                // Error bar amounts come from per-point lists (missing items count as 0), a fixed
                // value, or a percentage of the point's absolute value.
                if (errorBars != null)
                {
                    switch (errorBars.Tool())
                    {
                        case LabelPosition.Custom:
                            plus = errorBars.Items().Count > i
                                ? errorBars.ConvertToDouble(errorBars.Items()[i])
                                : 0d;
                            minus = errorBars.MinusItems().Count > i
                                ? errorBars.ConvertToDouble(errorBars.MinusItems()[i])
                                : 0d;
                            break;
                        case LabelPosition.Fixed:
                            plus = errorBars.Scale();
                            minus = plus;
                            break;
                        case LabelPosition.Percentage:
                            plus = errorBars.Scale() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    // Error bar lengths use the log-converted range, like the bar length above.
                    plusLength = (float)plus / (float)(maxValue - minValue) * bounds.Width;
                    minusLength = (float)minus / (float)(maxValue - minValue) * bounds.Width;
                    // The anchor moves from the origin to the bar's value end; length is still
                    // signed here, so the sign decides the side.
                    if (valueAxis.IsReversed())
                        anchor.X += length;
                    else
                        anchor.X -= length;
                    errorBars.AddShape(anchor, plusLength, minusLength);
                }

                // Length becomes positive and left is chosen so the bar spans from the origin
                // toward its value. Example: cross 0, value 50, range 0 to 100, width 200 gives
                // length -100; on a normal axis this becomes a 100 wide bar starting at origin.
                float left = origin;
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
                        length = -length;
                    else
                        left -= length;
                }

                // One extra pixel is added to the width.
                RectangleF bar = new RectangleF(left, top, length + 1f, barHeight);
                // Horizontal clipping trims the bar to bounds; the right side is only trimmed when
                // it passes bounds.Right by more than one pixel.
                if (bar.X < bounds.X)
                {
                    bar.Width -= bounds.X - bar.X;
                    bar.X = bounds.X;
                }
                if (bar.Right > bounds.Right + 1)
                    bar.Width -= bar.Right - bounds.Right;
                // Bars entirely above or below the plot area are dropped before vertical clipping.
                if (!(bar.Bottom >= bounds.Y) || !(bar.Y <= bounds.Bottom))
                    continue;
                if (bar.Y < bounds.Y)
                {
                    bar.Height -= bounds.Y - bar.Y;
                    bar.Y = bounds.Y;
                }
                else if (bar.Bottom > bounds.Bottom)
                    bar.Height -= bar.Bottom - bounds.Bottom;
                // A bar clipped to less than about a third of its height is not drawn or labelled.
                if (!(bar.Height + 1f >= (barHeight - 1f) / 3f))
                    continue;

                if (!isZero)
                    FitCellBounds(context, point, bar, origin, valueAxis);

                // A bar starting left of the origin points left; otherwise a nonzero value points
                // right, and a zero value follows the value axis direction.
                bool extendsRight;
                if (bar.X < origin)
                    extendsRight = false;
                else if (value != 0d)
                    extendsRight = true;
                else
                    extendsRight = !valueAxis.IsReversed();

                // Entry layout read back by RenderCachedEntries: series index, point index, bar
                // rectangle, extends-right flag.
                object[] entry = new object[4];
                entry[0] = seriesIndex;
                entry[1] = i;
                entry[2] = bar;
                entry[3] = extendsRight;
                result.Add(entry);
            }

            return result;
        }
        /// <summary>
        /// Stores the bar rectangle on the point and, after ApplyFrameStyle, on its fill and
        /// border. The border rectangle is narrowed and shortened by half the border width; rect is
        /// a copy, so the caller's bar is unchanged.
        /// </summary>
        private static void FitCellBounds(Canvas context,
            DataPoint point,
            RectangleF rect,
            float origin, 
            AxisScale3 axis)
        {
            if (point.Fill().FillType() != 0 || point.Border().IsVisible())
                point.SetBounds(new System.Drawing.RectangleF(rect.X, rect.Y, rect.Width, rect.Height));
            ChartLayout3.ApplyFrameStyle(point);
            if (point.Fill().FillType() != 0)
                point.Fill().SetBounds(rect);
            rect.Width -= point.Border().Width() / 2f;
            rect.Height -= point.Border().Width() / 2f;
            point.Border().SetBounds(rect);
        }

        /// <summary>
        /// Does nothing for an empty bounds rectangle; otherwise each entry is unpacked with the
        /// same casts used to build it and drawn against the plot width.
        /// </summary>
        internal static void RenderCachedEntries(Canvas context, 
            PageRenderer2 renderer, 
            Rectangle bounds,
            ArrayList entries)
        {
            if (GeometryHelper2.IsEmptyRect(bounds))
                return;
            var seriesList = renderer.Sheets();
            for (int i = 0; i < entries.Count; i++)
            {
                Object[] entry = (Object[])entries[i];
                int seriesIndex =(int) entry[0];
                int pointIndex =(int) entry[1];
                AxisScale3 axis;
                RectangleF rect = (RectangleF)entry[2];
                bool extendsRight = (bool)entry[3];
                DataSeries2 series = seriesList.GetItem(seriesIndex);
                AxisKind axisGroup = series.AxisGroup();
                // Chooses the category axis with the same group mapping as LayoutColumns.
                if (axisGroup != AxisKind.XAxis)
                    axis = renderer.RightMargin();
                else
                    axis = renderer.LeftMargin();
                DrawAlignedLabel(context, 
                    axis, 
                    seriesList, 
                    seriesIndex,
                    pointIndex,
                    rect,
                    extendsRight,
                    bounds.Width);
            }

        }
        /// <summary>
        /// Measures the label, centres it vertically on the bar, picks x by label position and bar
        /// direction, then writes the text box bounds before drawing.
        /// </summary>
        private static void DrawAlignedLabel(Canvas context,
            AxisScale3 axis,
            SegmentCollection seriesList,
            int seriesIndex,
            int pointIndex,
            RectangleF bar,
            bool extendsRight,
            int width)
        {
            LabelElement label = seriesList.GetItem(seriesIndex).Points().GetPoint(pointIndex).Label();
            SizeF size =
                CellTextRenderer.MeasureCellContent(context,
                axis,
                seriesList,
                seriesIndex,
                pointIndex,
                width);
            float x = 0f;
            // Vertical centring: a 20 high bar at y 100 with 12 high text gives y = 104.
            float y = bar.Y + (bar.Height - size.Height)/2f;
            LabelPosition4 position = label.Position();
            // Automatic resolves from the series' label alignment.
            if (position == LabelPosition4.Automatic)
                position = CellTextRenderer.FormatHorizontalAlignment(seriesList.GetItem(seriesIndex).LabelAlignment());
            switch (position)
            {
                case LabelPosition4.Center:
                    {
                        x = bar.X + bar.Width/2f - size.Width/2f;
                        break;
                    }
                // Inside the base: 5 px in from the start of a rightward bar, or flush with the
                // right edge of a leftward bar, where its base is.
                case LabelPosition4.InsideBase:
                    {
                        if (extendsRight)
                        {
                            x = bar.X;
                            x += 5;
                        }
                        else
                            x = bar.X + bar.Width - size.Width;
                        break;
                    }
                // Inside the end: just inside the right edge of a rightward bar, or 6 px in from
                // the left edge of a leftward one.
                case LabelPosition4.InsideEnd:
                    {
                        if (extendsRight)
                        {
                            x = bar.X + bar.Width - size.Width;
                            x += -1;
                        }
                        else
                        {
                            x = bar.X;
                            x += 6;
                        }
                        break;
                    }
                // Any other position puts the label outside the bar's end: 5 px past the right
                // edge, or wholly left of a leftward bar.
                default:
                    if (extendsRight)
                    {
                        x = bar.X + bar.Width;
                        x += 5;
                    }
                    else
                        x = bar.X - size.Width;
                    break;
            }
            // Clamps by direction: a rightward bar's label is pushed right so its padded start is
            // not before bar.X; a leftward bar's label is pushed left so its padded end is not
            // past bar.Right.
            if (extendsRight)
            {
                if (x - CellTextRenderer.Padding < bar.X)
                    x += bar.X - (x - CellTextRenderer.Padding);
            }
            else
            {
                if (x + CellTextRenderer.Padding + size.Width > bar.Right)
                    x -= x + CellTextRenderer.Padding + size.Width - bar.Right;
            }
            // Coordinates are converted to integers for the text box bounds.
            label.
                TextBox().
                Bounds =
                new Rectangle(GeometryHelper2.ToInt(x), 
                GeometryHelper2.ToInt(y), 
                GeometryHelper2.ToIntSize(size.Width), 
                GeometryHelper2.ToIntSize(size.Height));
            label.
                TextBox().
                SetReversed(extendsRight);

            label.
                TextBox().
                UpdateLayout();
            // The text box gets its bounds, direction and UpdateLayout call before its TextBounds
            // are passed here, so this call comes last.
            CellTextRenderer.DrawCellText(context, 
                axis, 
                seriesList, 
                seriesIndex, 
                pointIndex, 

                label.
                TextBox().
                TextBounds);
        }
    }
