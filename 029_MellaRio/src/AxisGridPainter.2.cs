/*
 * Draws a chart axis's grid and value labels. PlaceRadialLabels traces nested polygon rings around
 * a rectangle's centre, one per major or minor unit step. RenderAxisSeries draws a vertical axis
 * line, then a tick and an optional formatted label for each entry of the axis value list. Both
 * methods return at once when GeometryHelper2.acfq rejects the target rectangle. Positions scale
 * linearly between the axis minimum and maximum, passed through aoxt when the axis's
 * __n3fdba35f04dc8c462986c992 flag is set. RenderAxisSeries positions the axis layout box first
 * and calls its aotl only after all drawing.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
    /// <summary>
    /// Draws each ring as a closed polygon whose vertex count is majorStep, using aoxk's drawer for
    /// major units and __n4a44dc15364204a80fe80e90's for minor ones.
    /// </summary>
    internal static void PlaceRadialLabels(Canvas sheet, AxisScale3 axis, Rectangle rect, int majorStep)
    {
        if (GeometryHelper2.acfq(rect))
        {
            return;
        }

        // Angle between adjacent vertices; a majorStep of 6 gives 60 degrees.
        double angle = 2 * Math.PI / majorStep;
        double centerx = rect.X + rect.Width / 2d;
        double centery = rect.Y + rect.Height / 2d;
        // Rings scale up to half the rectangle's width, so the ring at maximum reaches its left
        // and right edges.
        double radius = rect.Width / 2;

        double maximum;
        double minimum;
        double majorUnits;
        double minorUnits;
        // When the renderer's ailm flag is set and this axis is its TopMargin, the range comes
        // from the fields aowj to aowm, converted by aoxt if the axis flag asks; otherwise from
        // aoxw to aoxz.
        if (axis.Renderer().ailm && (object)axis == (object)axis.Renderer().TopMargin())
        #region LogBase
        {
            maximum = axis.__n3fdba35f04dc8c462986c992() ? axis.aoxt(axis.aowj) : axis.aowj;
            minimum = axis.__n3fdba35f04dc8c462986c992() ? axis.aoxt(axis.aowk) : axis.aowk;
            majorUnits = axis.__n3fdba35f04dc8c462986c992() ? axis.aoxt(axis.aowl) : axis.aowl;
            minorUnits = axis.__n3fdba35f04dc8c462986c992() ? axis.aoxt(axis.aowm) : axis.aowm;
        }
        #endregion
        else
        {
            maximum = axis.aoxw();
            minimum = axis.aoxx();
            majorUnits = axis.aoxy();
            minorUnits = axis.aoxz();
        }

        #region major rings
        // A zero or negative unit would never advance the loop, so no rings are drawn.
        if (majorUnits > 0d)
        {
            // The first ring sits one unit above minimum. When maximum equals minimum the loop
            // body never runs, so the division below never meets a zero range.
            for (double value = minimum + majorUnits; value <= maximum; value = GeometryHelper2.acfm(value, majorUnits))
            {
                // Distance from the centre in proportion to the value's place in the range; with
                // range 0 to 100 and radius 50, value 40 gives 20.
                double stepValue = radius * Math.Abs(value - minimum) / (maximum - minimum);
                // Vertices start straight up and run clockwise, because angle is subtracted and
                // centery minus flips screen Y.
                double currAngle = Math.PI / 2;
                PointF lastPoint = PointF.Empty;
                for (int i = 0; i < majorStep; i++)
                {
                    if (axis.aoxk().aeiv())
                    {
                        PointF majorUnitPoint = new PointF
                            (
                            (float)(centerx + stepValue * Math.Cos(currAngle)),
                            (float)(centery - stepValue * Math.Sin(currAngle))
                            );
                        // Seeds lastPoint with the vertex one step counter-clockwise, which is the
                        // loop's final vertex, so the first segment closes the polygon; with 6
                        // vertices it runs from the 90 degree vertex to the 150 degree one.
                        if (i == 0)
                        {
                            lastPoint = new PointF
                                (
                                (float)(centerx + stepValue * Math.Cos(currAngle + angle)),
                                (float)(centery - stepValue * Math.Sin(currAngle + angle))
                                );
                        }
                        #region Draw line
                        // Segments shorter than one pixel in both X and Y are not drawn and
                        // lastPoint stays put, so the next drawn segment spans the skipped
                        // vertices without a gap.
                        if (Math.Abs(majorUnitPoint.X - lastPoint.X) > 1f || Math.Abs(majorUnitPoint.Y - lastPoint.Y) > 1f)
                        {
                            axis.aoxk().aeiu(majorUnitPoint, lastPoint);
                            lastPoint = majorUnitPoint;
                        }
                        #endregion
                    }
                    // The angle advances even when aeiv is false, so later vertices keep their
                    // places.
                    currAngle -= angle;
                }
            }
        }
        #endregion

        #region minor rings
        // Repeats the major pass at minorUnits spacing; a minor value that coincides with a major
        // one is not excluded.
        if (minorUnits > 0d)
        {
            for (double value = minimum + minorUnits; value <= maximum; value = GeometryHelper2.acfm(value, minorUnits))
            {
                double stepValue = radius * Math.Abs(value - minimum) / (maximum - minimum);
                double currAngle = Math.PI / 2;
                PointF lastPoint = PointF.Empty;
                for (int i = 0; i < majorStep; i++)
                {
                    if (axis.__n4a44dc15364204a80fe80e90().aeiv())
                    {
                        PointF minUnitPoint = new PointF
                            (
                            (float)(centerx + stepValue * Math.Cos(currAngle)),
                            (float)(centery - stepValue * Math.Sin(currAngle))
                            );
                        if (i == 0)
                        {
                            lastPoint = new PointF
                                (
                                (float)(centerx + stepValue * Math.Cos(currAngle + angle)),
                                (float)(centery - stepValue * Math.Sin(currAngle + angle))
                                );
                        }
                        #region Draw line
                        if (Math.Abs(minUnitPoint.X - lastPoint.X) > 1f || Math.Abs(minUnitPoint.Y - lastPoint.Y) > 1f)
                        {
                            axis.__n4a44dc15364204a80fe80e90().aeiu(minUnitPoint, lastPoint);
                            lastPoint = minUnitPoint;
                        }
                        #endregion
                    }
                    currAngle -= angle;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Draws the axis line at x equal to areaWidth. For each accepted entry of axis.aowv it then
    /// draws a tick and, unless aoww is 0, a label centred on that tick.
    /// </summary>
    internal static void RenderAxisSeries(Canvas sheet, AxisScale3 axis, bool isXAxis, float areaWidth, Rectangle plotGArea, DataSeries2 cts)
    {
        if (GeometryHelper2.acfq(plotGArea))
        {
            return;
        }
        PageRenderer2 aa = axis.Renderer();
        TokenKind5 arg = cts.aeht();
        LabelStyle aa0 = axis.__ne7f6c011776e8db7cd330b54();
        // The series' first data point supplies the format string and the flag handed to
        // FormatValue when labels follow the source format.
        DataPoint aa1 = cts.aehh().fxb(0);
        string formatStr = aa1.__n4523540f1504cd17100c4835();
        bool resulted = aa1.__n4ec9599fc203d176a301536c();
        bool isLinkedFormat = false;
        // Linked formatting needs both the label style's flag and a first data point.
        if (aa0.__n4e07408562bedb8b60ce05c1() && aa1 != null)
        {
            isLinkedFormat = true;
        }

        axis.aoxs().aeiu(areaWidth, (float)plotGArea.Y, areaWidth, (float)plotGArea.Bottom);
        ItemLayout layout = axis.__n4b227777d4dd1fc61c6f884f();
        Alignment4 alignment = Alignment4.Right;
        float left = 0f;
        // Twice aoxt(), taken off each label box's width and used as the gap beside the plot area.
        float padding = 2 * axis.aoxt();
        float halfHeight = axis.aowq / 2f;

        #region location
        // aoww picks the label side. With 1, a right-aligned column of width aowp ends at the axis
        // line and the layout box sits to its left. With 2, a left-aligned column starts past the
        // plot's right edge plus padding. With 3, X axes use case 2's placement at areaWidth and
        // other axes use case 1. Any other value leaves left at 0 with right alignment.
        if (axis.aoww == 1)
        {
            left = areaWidth - axis.aowp;
            layout.aotk().fxo.X = (int)left - layout.aotk().fxo.Width;
        }
        else if (axis.aoww == 2)
        {
            alignment = Alignment4.Left;
            left = plotGArea.Right;
            left += padding;
            layout.aotk().fxo.X = (int)(left + axis.aowp);
        }
        else if (axis.aoww == 3)
        {
            if (isXAxis)
            {
                alignment = Alignment4.Left;
                left = areaWidth;
                left += padding;
                layout.aotk().fxo.X = (int)(left + axis.aowp);
            }
            else
            {
                left = areaWidth - axis.aowp;
                layout.aotk().fxo.X = (int)left - layout.aotk().fxo.Width;
            }
        }
        // The layout box is top-aligned with the plot area in every case.
        layout.aotk().fxo.Y = plotGArea.Y;
        #endregion

        ArrayList values = axis.aowv;
        double maximum = axis.__n3fdba35f04dc8c462986c992() ? axis.aoxt(axis.Maximum()) : axis.Maximum();
        double minimum = axis.__n3fdba35f04dc8c462986c992() ? axis.aoxt(axis.Minimum()) : axis.Minimum();
        double unit = axis.__n3fdba35f04dc8c462986c992() ? axis.aoxt(axis.MajorUnit()) : axis.MajorUnit();
        double tolerance = 1e-10;
        // A label-style value of exactly 1000 is reset to 0 before the same value is passed to
        // DrawRotatedText for each label.
        if (aa0.__nef2d127de37b942baad06145() == 1000)
        {
            aa0.__n6b86b273ff34fce19d6b804e(0);
        }

        // Reversed axes walk the values upward and measure Y down from the top, so the minimum
        // lands at the plot's top edge.
        if (axis.IsReversed())
        {
            for (int i = 0; i < values.Count; i++)
            {
                double rawValue = Convert.ToDouble(values[i]);
                double value = axis.__n3fdba35f04dc8c462986c992() ? axis.aoxu(rawValue) : rawValue;
                // Entries from index 2 on are checked against their predecessor, and indexes 0 and
                // 1 against their successor. An entry whose gap, combined with unit through acfr,
                // strays from unit by more than tolerance relative to unit gets neither tick nor
                // label. A one-entry list skips both checks.
                if (i - 1 > 0)
                {
                    if (Math.Abs(GeometryHelper2.acfr(unit, Math.Abs(GeometryHelper2.acfr(rawValue, Convert.ToDouble(values[i - 1]))))) / unit > tolerance)
                    {
                        continue;
                    }
                }
                else if (i + 1 < values.Count)
                {
                    if (Math.Abs(GeometryHelper2.acfr(unit, Math.Abs(GeometryHelper2.acfr(rawValue, Convert.ToDouble(values[i + 1]))))) / unit > tolerance)
                    {
                        continue;
                    }
                }

                // This branch uses axis.Minimum and Maximum without aoxt conversion; with 0 to
                // 100, plot Y 10 and height 200, raw 25 gives 10 + 0.25 × 200 = 60.
                float yValue = (float)(plotGArea.Y + (rawValue - axis.Minimum()) / (axis.Maximum() - axis.Minimum()) * plotGArea.Height);
                if (axis.aoww != 0)
                {
                    if (LayoutSolver.IsControlKey(arg))
                    {
                        // For this series token kind the value is divided by 100. formatStr is
                        // replaced, and the replacement holds for every later entry.
                        value /= 100d;
                        formatStr = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                    }
                    if (!axis.__n3fdba35f04dc8c462986c992())
                    {
                        // Without the axis flag, the value is scaled by ten to the power of the
                        // layout's __n6b86b273ff34fce19d6b804e value truncated to int: 2.5 with
                        // exponent 3 becomes 2500.
                        value = value * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
                    }
                    Color foreClr = aa0.__n6b86b273ff34fce19d6b804e();
                    string labelValue;
                    if (isLinkedFormat)
                    {
                        // Linked labels use the series format and the renderer's print options;
                        // otherwise FormatCellValue and the label style's own format set text and
                        // colour.
                        labelValue = CellTextRenderer.FormatValue(aa.PrintOptions(), value, formatStr, resulted);
                        foreClr = CellTextRenderer.ChooseTextColor(value, formatStr, foreClr);
                    }
                    else
                    {
                        labelValue = FormatCellValue(axis, value);
                        foreClr = CellTextRenderer.ChooseTextColor(value, aa0.__nd4735e3a265e16eee03f5971(), foreClr);
                    }
                    // Box starts at left, is aowp minus padding wide and aowq tall, and is centred
                    // vertically on the tick by halfHeight.
                    RectangleF textBounds = new RectangleF(left, yValue - halfHeight, axis.aowp - padding, axis.aowq);
                    DrawRotatedText(sheet, Rectangle.Round(textBounds), labelValue, aa0.__nef2d127de37b942baad06145(),
                        aa0.__n19581e27de7ced00ff1ce50b(), foreClr, alignment, Alignment4.Center);
                }
                // The tick is drawn for each accepted entry even when aoww is 0 and no label
                // appears.
                DrawSegment(sheet, axis, isXAxis, areaWidth, yValue);
            }
        }
        else
        {
            // Normal axes walk the values from last to first and measure Y down from maximum, so
            // maximum sits at the plot's top.
            for (int i = values.Count - 1; i >= 0; i--)
            {
                double rawValue = Convert.ToDouble(values[i]);
                double value = axis.__n3fdba35f04dc8c462986c992() ? axis.aoxu(rawValue) : rawValue;
                if (i - 1 > 0)
                {
                    if (Math.Abs(GeometryHelper2.acfr(unit, Math.Abs(GeometryHelper2.acfr(rawValue, Convert.ToDouble(values[i - 1]))))) / unit > tolerance)
                    {
                        continue;
                    }
                }
                else if (i + 1 < values.Count)
                {
                    if (Math.Abs(GeometryHelper2.acfr(unit, Math.Abs(GeometryHelper2.acfr(rawValue, Convert.ToDouble(values[i + 1]))))) / unit > tolerance)
                    {
                        continue;
                    }
                }

                // Uses the possibly converted bounds; with 0 to 100, plot Y 10 and height 200, raw
                // 25 gives 10 + 0.75 × 200 = 160.
                float yValue = (float)(plotGArea.Y + (maximum - rawValue) / (maximum - minimum) * plotGArea.Height);
                if (axis.aoww != 0)
                {
                    if (LayoutSolver.IsControlKey(arg))
                    {
                        value /= 100d;
                        formatStr = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                    }
                    if (!axis.__n3fdba35f04dc8c462986c992())
                    {
                        value = value * Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
                    }
                    Color foreClr = aa0.__n6b86b273ff34fce19d6b804e();
                    string labelValue;
                    if (isLinkedFormat)
                    {
                        labelValue = CellTextRenderer.FormatValue(aa.PrintOptions(), value, formatStr, resulted);
                        foreClr = CellTextRenderer.ChooseTextColor(value, formatStr, foreClr);
                    }
                    else
                    {
                        labelValue = FormatCellValue(axis, value);
                        foreClr = CellTextRenderer.ChooseTextColor(value, aa0.__nd4735e3a265e16eee03f5971(), foreClr);
                    }
                    RectangleF textBounds = new RectangleF(left, yValue - halfHeight, axis.aowp - padding, axis.aowq);
                    DrawRotatedText(sheet, Rectangle.Round(textBounds), labelValue, aa0.__nef2d127de37b942baad06145(),
                        aa0.__n19581e27de7ced00ff1ce50b(), foreClr, alignment, Alignment4.Center);
                }
                DrawSegment(sheet, axis, isXAxis, areaWidth, yValue);
            }
        }

        // After all ticks, draws the segment bounded by the plot's top and bottom at areaWidth.
        DrawSegmentBounded(sheet, axis, isXAxis, areaWidth, (float)plotGArea.Y, (float)plotGArea.Bottom);
        // Completes the layout positioned above, only after every tick and label is drawn.
        layout.aotl();
    }
}
