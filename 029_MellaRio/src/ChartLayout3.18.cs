/*
 * Works out where a data point's label is placed on a chart and where the corners of a slanted box
 * fall. ApplyPlacement reads the series' label position and stacking mode and turns the point's
 * value and offset into a start ratio and an end ratio. For the Center and Inside positions it
 * passes them to DrawCalloutBox, and for the Outside positions to CollectArcSegments.
 * GetCornerPoint is separate from that path: from the renderer's Padding and Gap angles it builds
 * a four-corner outline around a centre and returns one of those corners.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct ChartLayout3
{

    /// <summary>
    /// Both ratios start at 1, and each case overwrites the ones it needs before the single draw
    /// call in that case. defaultRatio is only read here, and only when the point's offset is
    /// exactly zero in a stacked or percent-stacked series.
    /// </summary>
    private static void ApplyPlacement(Canvas context, DataPoint point, PageRenderer2 renderer, float left, float top, float width, float height, float depth, double value, ref double defaultRatio)
    {
        DataSeries2 series = point.GetParent().GetSeries();
        // The Center and OutsideCenter cases pass these starting values of 1 and 1 through
        // unchanged.
        double startRatio = 1d;
        double endRatio = 1d;
        double upper;
        double lower;
        double offset;

        // The switch has no default, so a label position not listed here returns without drawing
        // anything.
        switch (series.GetLabelPosition())
        {
            case LabelPosition2.Center:
                DrawCalloutBox(context, point, renderer, left, top, width, height, depth, (float)startRatio, (float)endRatio);
                return;

            case LabelPosition2.InsideEnd:
                if (series.IsStacked())
                {
                    // Only this stacked InsideEnd branch looks at the whole sheet list. It needs
                    // the first series to decide whether the margin applies.
                    SegmentCollection sheets = renderer.Sheets();
                    ArrayList allSeries = sheets.ToArrayList();
                    DataSeries2 firstSeries = (DataSeries2)allSeries[0];
                    // Category 1 takes the margin from Scale() and category 2 takes it from
                    // HeaderView(). Any other category leaves the margin at 0, and then the
                    // formulas below reduce to the percent-stacked ones.
                    int category = LayoutSolver.ClassifyCategory(allSeries);
                    double margin = 0d;
                    if (category == 1)
                    {
                        margin = renderer.TopMarginView().Scale();
                    }
                    else if (category == 2)
                    {
                        margin = renderer.TopMarginView().HeaderView();
                    }

                    // upper and lower come from SumValuesAtIndex over the series' segments at this
                    // point's index. Positive offsets are measured against upper and negative
                    // offsets against lower.
                    SumValuesAtIndex(series.GetSegments(), point.GetIndex(), out upper, out lower);
                    // A point with exactly zero offset skips the formulas and uses the caller's
                    // defaultRatio for both ends.
                    if (point.GetOffset() == 0d)
                    {
                        startRatio = defaultRatio;
                        endRatio = defaultRatio;
                    }
                    else if (point.GetOffset() > 0d)
                    {
                        offset = point.GetOffset();
                        // The margin is taken off the offset only for the first series in the
                        // sheet list, so later series use the full offset.
                        if (object.ReferenceEquals(series, firstSeries))
                        {
                            offset -= margin;
                        }
                        // Worked example with margin 0, upper 10, value 6 and offset 4: start is
                        // (10-6)/10 = 0.4 and end is (10-2)/10 = 0.8. An upper of zero forces both
                        // ratios to 1 instead of dividing.
                        startRatio = upper == 0d ? 1d : (upper - value) / (upper - margin);
                        endRatio = upper == 0d ? 1d : (upper - (value - offset)) / (upper - margin);
                    }
                    else
                    {
                        offset = point.GetOffset();
                        if (object.ReferenceEquals(series, firstSeries))
                        {
                            offset -= margin;
                        }
                        // This is the mirror of the positive branch, using the lower total and its
                        // own zero check.
                        startRatio = lower == 0d ? 1d : (lower - value) / (lower - margin);
                        endRatio = lower == 0d ? 1d : (lower - (value - offset)) / (lower - margin);
                    }
                }
                else if (series.IsPercentStacked())
                {
                    // Percent-stacked series use the same three-way split on the offset, but with
                    // no margin and no check for the first series.
                    SumValuesAtIndex(series.GetSegments(), point.GetIndex(), out upper, out lower);
                    if (point.GetOffset() == 0d)
                    {
                        startRatio = defaultRatio;
                        endRatio = defaultRatio;
                    }
                    else if (point.GetOffset() > 0d)
                    {
                        startRatio = upper == 0d ? 1d : (upper - value) / upper;
                        endRatio = upper == 0d ? 1d : (upper - (value - point.GetOffset())) / upper;
                    }
                    else
                    {
                        startRatio = lower == 0d ? 1d : (lower - value) / lower;
                        endRatio = lower == 0d ? 1d : (lower - (value - point.GetOffset())) / lower;
                    }
                }
                else
                {
                    // A series that is not stacked draws from ratio 0 to the end ratio, which is
                    // left at 1.
                    startRatio = 0d;
                }

                DrawCalloutBox(context, point, renderer, left, top, width, height, depth, (float)startRatio, (float)endRatio);
                return;

            case LabelPosition2.InsideBase:
                if (series.IsStacked())
                {
                    // Stacked series get upper and lower from GetValueRange here, while
                    // percent-stacked series use the sums. After that, both go through the shared
                    // offset formulas below.
                    GetValueRange(series.GetSegments(), point.GetIndex(), out upper, out lower);
                }
                else if (series.IsPercentStacked())
                {
                    SumValuesAtIndex(series.GetSegments(), point.GetIndex(), out upper, out lower);
                }
                else
                {
                    // Series that are not stacked skip the offset formulas. The start comes from
                    // ComputeOverlapRatio, the end is fixed at 1, and the method returns straight
                    // away.
                    startRatio = ComputeOverlapRatio(point);
                    endRatio = 1d;
                    DrawCalloutBox(context, point, renderer, left, top, width, height, depth, (float)startRatio, (float)endRatio);
                    return;
                }

                // These are the same zero, positive and negative offset rules as in InsideEnd,
                // without the margin.
                if (point.GetOffset() == 0d)
                {
                    startRatio = defaultRatio;
                    endRatio = defaultRatio;
                }
                else if (point.GetOffset() > 0d)
                {
                    startRatio = upper == 0d ? 1d : (upper - value) / upper;
                    endRatio = upper == 0d ? 1d : (upper - (value - point.GetOffset())) / upper;
                }
                else
                {
                    startRatio = lower == 0d ? 1d : (lower - value) / lower;
                    endRatio = lower == 0d ? 1d : (lower - (value - point.GetOffset())) / lower;
                }

                DrawCalloutBox(context, point, renderer, left, top, width, height, depth, (float)startRatio, (float)endRatio);
                return;

            case LabelPosition2.OutsideCenter:
                // OutsideCenter uses the unchanged 1 and 1 ratios, like Center, but goes to
                // CollectArcSegments instead of DrawCalloutBox.
                CollectArcSegments(context, point, renderer, left, top, width, height, depth, (float)startRatio, (float)endRatio);
                return;

            case LabelPosition2.OutsideEnd:
                // For OutsideEnd, stacked and percent-stacked series share one path: summed totals
                // and no margin. Series that are not stacked get start 0 and end 1.
                if (series.IsStacked() || series.IsPercentStacked())
                {
                    SumValuesAtIndex(series.GetSegments(), point.GetIndex(), out upper, out lower);
                    if (point.GetOffset() == 0d)
                    {
                        startRatio = defaultRatio;
                        endRatio = defaultRatio;
                    }
                    else if (point.GetOffset() > 0d)
                    {
                        startRatio = upper == 0d ? 1d : (upper - value) / upper;
                        endRatio = upper == 0d ? 1d : (upper - (value - point.GetOffset())) / upper;
                    }
                    else
                    {
                        startRatio = lower == 0d ? 1d : (lower - value) / lower;
                        endRatio = lower == 0d ? 1d : (lower - (value - point.GetOffset())) / lower;
                    }
                }
                else
                {
                    startRatio = 0d;
                }

                CollectArcSegments(context, point, renderer, left, top, width, height, depth, (float)startRatio, (float)endRatio);
                return;

            case LabelPosition2.OutsideBase:
                // OutsideBase follows InsideBase step by step, but every draw goes to
                // CollectArcSegments.
                if (series.IsStacked())
                {
                    GetValueRange(series.GetSegments(), point.GetIndex(), out upper, out lower);
                }
                else if (series.IsPercentStacked())
                {
                    SumValuesAtIndex(series.GetSegments(), point.GetIndex(), out upper, out lower);
                }
                else
                {
                    startRatio = ComputeOverlapRatio(point);
                    endRatio = 1d;
                    CollectArcSegments(context, point, renderer, left, top, width, height, depth, (float)startRatio, (float)endRatio);
                    return;
                }

                if (point.GetOffset() == 0d)
                {
                    startRatio = defaultRatio;
                    endRatio = defaultRatio;
                }
                else if (point.GetOffset() > 0d)
                {
                    startRatio = upper == 0d ? 1d : (upper - value) / upper;
                    endRatio = upper == 0d ? 1d : (upper - (value - point.GetOffset())) / upper;
                }
                else
                {
                    startRatio = lower == 0d ? 1d : (lower - value) / lower;
                    endRatio = lower == 0d ? 1d : (lower - (value - point.GetOffset())) / lower;
                }

                CollectArcSegments(context, point, renderer, left, top, width, height, depth, (float)startRatio, (float)endRatio);
                return;
        }
    }

    /// <summary>
    /// Returns one corner of a four-point outline centred horizontally on the header style and
    /// vertically on centerY. In every octant the indices 0 to 3 go round the outline in order. The
    /// outline spans front+shiftX across and shiftY up and down. A corner outside 0 to 3 throws
    /// IndexOutOfRangeException.
    /// </summary>
    internal static PointF GetCornerPoint(PageRenderer2 renderer, float centerY, float width, float depth, int corner)
    {
        PointF center = new PointF(renderer.HeaderStyle().GetLeft() + renderer.HeaderStyle().GetWidth() / 2f, centerY);
        // The Padding angle is folded into the range 0 to 45. For example, Padding 70 gives 70 %
        // 90 = 70, which becomes 90-70 = 20, while Padding 120 gives 30 and stays 30.
        int angle = renderer.Padding() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }

        // Octant is Padding divided by 45 using integer division, so 120 gives 2 and 360 to 404
        // gives 8. Values that give an octant outside 0 to 8 match no case below, so all four
        // points stay at (0,0).
        int octant = renderer.Padding() / 45;
        float front;
        float side;
        // Octants 0, 3, 4, 7 and 8 keep width as the front edge. Octants 1, 2, 5 and 6, and any
        // other value through the default, swap width and depth.
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                front = width;
                side = depth;
                break;
            default:
                front = depth;
                side = width;
                break;
        }

        // The side edge is projected sideways by the folded Padding angle and vertically by the
        // Gap angle. Both angles are converted from degrees to radians.
        float shiftX = side * (float)Math.Sin(angle * Math.PI / 180d);
        float shiftY = side * (float)Math.Sin(renderer.Gap() * Math.PI / 180d);
        PointF[] points = new PointF[4];

        // Octants 0 to 3 lay the outline out from its left edge using added offsets. Octants 4 to
        // 7 mirror this from the right edge using subtracted offsets.
        switch (octant)
        {
            // Worked example with centre (100,50), front 40, shiftX 10 and shiftY 6: the X values
            // are 75, 115, 125 and 85, and the Y values are 53, 53, 47 and 47. The front edge is
            // points 0 to 1, and the back edge is shifted right and up.
            case 0:
            case 8:
                points[0].X = center.X - (front + shiftX) / 2f;
                points[1].X = points[0].X + front;
                points[2].X = points[1].X + shiftX;
                points[3].X = points[0].X + shiftX;
                points[0].Y = center.Y + shiftY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y - shiftY;
                points[3].Y = points[2].Y;
                break;
            // Here the side edge comes first: point 0 to point 1 is the shift, and point 1 to
            // point 2 is the front edge.
            case 1:
                points[0].X = center.X - (front + shiftX) / 2f;
                points[1].X = points[0].X + shiftX;
                points[2].X = points[1].X + front;
                points[3].X = points[0].X + front;
                points[0].Y = center.Y - shiftY / 2f;
                points[1].Y = points[0].Y + shiftY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 2:
                points[1].X = center.X - (front + shiftX) / 2f;
                points[0].X = points[1].X + shiftX;
                points[2].X = points[1].X + front;
                points[3].X = points[0].X + front;
                points[0].Y = center.Y - shiftY / 2f;
                points[1].Y = points[0].Y + shiftY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            // Unlike octant 0, the shifted edge goes down: points 2 and 3 are shiftY below points
            // 0 and 1.
            case 3:
                points[1].X = center.X - (front + shiftX) / 2f;
                points[0].X = points[1].X + front;
                points[2].X = points[1].X + shiftX;
                points[3].X = points[2].X + front;
                points[0].Y = center.Y - shiftY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y + shiftY;
                points[3].Y = points[2].Y;
                break;
            // This mirrors octant 3 from the right edge. Point 0 is the rightmost, and the other
            // points step left by front and by shiftX.
            case 4:
                points[0].X = center.X + (front + shiftX) / 2f;
                points[1].X = points[0].X - front;
                points[2].X = points[1].X - shiftX;
                points[3].X = points[2].X + front;
                points[0].Y = center.Y - shiftY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y + shiftY;
                points[3].Y = points[2].Y;
                break;
            case 5:
                points[0].X = center.X + (front + shiftX) / 2f;
                points[1].X = points[0].X - shiftX;
                points[2].X = points[1].X - front;
                points[3].X = points[0].X - front;
                points[0].Y = center.Y + shiftY / 2f;
                points[1].Y = points[0].Y - shiftY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 6:
                points[1].X = center.X + (front + shiftX) / 2f;
                points[0].X = points[1].X - shiftX;
                points[2].X = points[1].X - front;
                points[3].X = points[0].X - front;
                points[0].Y = center.Y + shiftY / 2f;
                points[1].Y = points[0].Y - shiftY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 7:
                points[1].X = center.X + (front + shiftX) / 2f;
                points[0].X = points[1].X - front;
                points[2].X = points[1].X - shiftX;
                points[3].X = points[2].X - front;
                points[0].Y = center.Y + shiftY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y - shiftY;
                points[3].Y = points[2].Y;
                break;
        }

        // corner picks one of the four computed points.
        return points[corner];
    }
}
