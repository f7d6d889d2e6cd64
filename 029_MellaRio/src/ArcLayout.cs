/*
 * Turns one series' data values into screen points inside a rectangle and hands them to
 * DrawSeries, which fills the returned list. The series' axis kind picks either the rfh/rfo axis
 * pair or the rfi/rfp pair. The public overload spaces points evenly by index. When the category
 * axis is vertical, it hands off to the private overload, which places each point by its parsed
 * category value. Both overloads place y relative to the baseline, scaled by the value axis range,
 * and pass per-point error-bar pixel heights to the series' BarSegment.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArcLayout
{
    /// <summary>
    /// Returns an empty list, and draws nothing, when categoryCount is below two; otherwise it
    /// returns whatever DrawSeries adds to the result list.
    /// </summary>
    internal static ArrayList BuildSeriesPoints(Canvas context, PlotContext plot, Cell3 series, Rectangle bounds, float baseline, double origin, int categoryCount)
    {
        ArrayList result = new ArrayList();
        if (categoryCount < 2)
        {
            return result;
        }

        AxisScale categoryAxis;
        AxisScale valueAxis;
        AxisKind axisKind = series.aqbq();
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = plot.rfi();
            valueAxis = plot.rfp();
        }
        else
        {
            categoryAxis = plot.rfh();
            valueAxis = plot.rfo();
        }

        // A vertical category axis switches to category-value placement; the double origin is
        // narrowed to float for that overload.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation.Vertical)
        {
            return BuildSeriesPoints(context, plot, series, bounds, baseline, (float)origin);
        }

        // When the value axis flag is set, max, min and origin all pass through MathUtil.rdb, so
        // the offset below compares values in one space.
        double maxValue = valueAxis.__n3fdba35f04dc8c462986c992()
            ? MathUtil.rdb(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
            : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double minValue = valueAxis.__n3fdba35f04dc8c462986c992()
            ? MathUtil.rdb(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
            : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        if (valueAxis.__n3fdba35f04dc8c462986c992())
        {
            origin = MathUtil.rdb(origin);
        }

        bool isSecondaryAxis = series.__n9400f1b21cb527d7fa3d3eab();
        ByteStream plottingOrder = series.aqbi();
        int pointCount = categoryCount;
        // When ageh is set, the axis maximum, truncated to int, replaces categoryCount as the
        // number of points read.
        if (categoryAxis.ageh)
        {
            pointCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        }

        int divisions;
        // With either flag set, each point sits in the centre of its own slot, so there are
        // pointCount slots. Otherwise points sit on slot edges with pointCount-1 gaps. Example
        // with width 300 and 4 points: centred gives width 75 and x = 37.5, 112.5, 187.5, 262.5;
        // edged gives width 100 and x = 0, 100, 200, 300.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c())
        {
            divisions = pointCount;
        }
        else
        {
            divisions = pointCount - 1;
            // Only a pointCount of 1, reachable through the ageh override, lands here; keeping one
            // division avoids dividing by zero.
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double categoryWidth = (double)bounds.Width / (double)divisions;
        series.aqbt();
        ArrayList points = new ArrayList();
        ArrayList emptyIndices = new ArrayList();
        ChannelSet dataPoints = series.aqbf();
        // The two markers start at -1 and 1 and flip once a positive or negative value is seen;
        // after the loop they are combined into signMode.
        int positiveSign = -1;
        int negativeSign = 1;

        for (int index = 0; index < pointCount; index++)
        {
            DataPoint3 dataPoint = dataPoints.iss(index);
            double xCoord = (float)categoryWidth * index;
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c())
            {
                xCoord += (float)(categoryWidth / 2d);
            }
            // A set flag on the category axis mirrors x from the right edge instead of the left.
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                xCoord = bounds.X + xCoord;
            }
            else
            {
                xCoord = bounds.X + bounds.Width - xCoord;
            }

            // A missing point only records its index as empty. A point that exists but has the
            // flag set is drawn at the baseline.
            if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
            {
                if (dataPoint != null)
                {
                    InsertByX(new PointF((float)xCoord, baseline), points);
                }
                else
                {
                    emptyIndices.Add(index);
                }
                continue;
            }

            if (dataPoint.__n8527a891e224136950ff32ca() > 0d)
            {
                positiveSign = 1;
            }
            else if (dataPoint.__n8527a891e224136950ff32ca() < 0d)
            {
                negativeSign = -1;
            }

            double yCoord = baseline;
            double value = dataPoint.__n8527a891e224136950ff32ca();
            // Example: value 50, origin 0, range 0..100 and height 200 give an offset of 100.
            // Subtracting it moves the point up, since GDI y grows downward; the value axis flag
            // adds it instead.
            double offset = (value - origin) / (maxValue - minValue) * bounds.Height;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                yCoord += offset;
            }
            else
            {
                yCoord -= offset;
            }

            PointF point = new PointF((float)xCoord, (float)yCoord);
            // A last point lying within one pixel of the right edge is pushed one pixel right,
            // unless uhj reports true.
            if (!series.aqbb().uhj() && index == pointCount - 1 && bounds.Right - point.X <= 1f)
            {
                point.X += 1f;
            }
            InsertByX(point, points);

            BarSegment errorBars = series.aqaz();
            double plusValue = 0d;
            double minusValue = 0d;
            float plusHeight = 0f;
            float minusHeight = 0f;
            if (errorBars != null)
            {
                // Custom reads this index from the plus and minus lists through auno, using 0 when
                // a list is too short. Fixed uses one constant for both sides. Percentage takes
                // that percent of |value|, so 10 with value -40 gives 4. Any other kind leaves
                // both at 0.
                switch (errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case SeriesKind.Custom:
                        plusValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                            ? errorBars.auno(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                            : 0d;
                        minusValue = errorBars.__nef2d127de37b942baad06145().Count > index
                            ? errorBars.auno(errorBars.__nef2d127de37b942baad06145()[index])
                            : 0d;
                        break;
                    case SeriesKind.Fixed:
                        plusValue = errorBars.__nd4735e3a265e16eee03f5971();
                        minusValue = plusValue;
                        break;
                    case SeriesKind.Percentage:
                        plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                        minusValue = plusValue;
                        break;
                }
                // Error amounts use the same pixels-per-unit as the value offset but are not
                // shifted by origin, so they are lengths, not positions.
                plusHeight = (float)plusValue / (float)(maxValue - minValue) * bounds.Height;
                minusHeight = (float)minusValue / (float)(maxValue - minValue) * bounds.Height;
            }
            errorBars.auno(point, plusHeight, minusHeight);
        }

        // signMode is 1 when only positives were seen and 2 when only negatives. It is 3 when both
        // were seen, and stays 0 when every value was zero or empty.
        int signMode = 0;
        if (positiveSign > 0 && negativeSign > 0)
        {
            signMode = 1;
        }
        else if (positiveSign < 0 && negativeSign < 0)
        {
            signMode = 2;
        }
        else if (positiveSign > 0 && negativeSign < 0)
        {
            signMode = 3;
        }

        DrawSeries(context, series, points, emptyIndices, baseline, isSecondaryAxis, plottingOrder, result, categoryAxis, bounds, signMode);
        return result;
    }

    /// <summary>
    /// Places points by category value, so uneven category values give uneven x spacing. Min and
    /// max are used as read, with no MathUtil.rdb transform and no count override.
    /// </summary>
    private static ArrayList BuildSeriesPoints(Canvas context, PlotContext plot, Cell3 series, Rectangle bounds, float baseline, float origin)
    {
        ArrayList result = new ArrayList();
        AxisKind axisKind = series.aqbq();
        AxisScale categoryAxis;
        AxisScale valueAxis;
        ArrayList categoryValues;
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = plot.rfi();
            valueAxis = plot.rfp();
            // The category values come from the rfm list that matches the axis (adgf or adgd),
            // passed through Defaults.awsc with the plot's setting; their count sets how many
            // points are read.
            categoryValues = Defaults.awsc((IList)plot.rfm().adgf(), plot.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryAxis = plot.rfh();
            valueAxis = plot.rfo();
            categoryValues = Defaults.awsc((IList)plot.rfm().adgd(), plot.__n9f14025af0065b30e47e23eb());
        }

        double minValue = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double maxValue = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool isSecondaryAxis = series.__n9400f1b21cb527d7fa3d3eab();
        ByteStream plottingOrder = series.aqbi();
        int pointCount = categoryValues.Count;
        ValueScale categoryScale = categoryAxis.__n86e50149658661312a9e0b35();
        int firstCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int lastCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        int divisions;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c())
        {
            // Divisions come from alhv applied to the last and first category under the axis
            // scale, plus one in centred mode, matching the slot rule of the public overload.
            divisions = Interpolator.alhv(categoryScale, lastCategory, firstCategory, plot.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            divisions = Interpolator.alhv(categoryScale, lastCategory, firstCategory, plot.__n9f14025af0065b30e47e23eb());
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double unitWidth = (double)bounds.Width / (double)divisions;
        series.aqbt();
        ArrayList points = new ArrayList();
        ArrayList emptyIndices = new ArrayList();

        for (int index = 0; index < pointCount; index++)
        {
            DataPoint3 dataPoint = series.aqbf().iss(index);
            // Each category value must be text that int.Parse accepts; anything else throws
            // FormatException.
            int category = int.Parse(categoryValues[index].ToString());
            category = Interpolator.alht(categoryScale, category, plot.__n9f14025af0065b30e47e23eb());
            // The point's slot is alhv of its normalised category against firstCategory. Example:
            // a slot of 3 with unitWidth 50 gives offset 150, or 175 when centred.
            int categoryOffset = Interpolator.alhv(categoryScale, category, firstCategory, plot.__n9f14025af0065b30e47e23eb());
            float offset = (float)(unitWidth * categoryOffset);
            Interpolator.alhv(categoryScale, Interpolator.alht(categoryAxis.__n86e50149658661312a9e0b35(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, plot.__n9f14025af0065b30e47e23eb()), category, plot.__n9f14025af0065b30e47e23eb());
            if (categoryAxis.__n5feceb66ffc86f38d952786c() || plot.__n624b60c58c9d8bfb6ff1886c())
            {
                offset += (float)(unitWidth / 2d);
            }

            float xCoord;
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
            {
                xCoord = bounds.X + offset;
            }
            else
            {
                xCoord = bounds.X + bounds.Width - offset;
            }

            // Same empty-point rule as the public overload: missing points become empty indices,
            // flagged ones sit on the baseline.
            if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
            {
                if (dataPoint != null)
                {
                    InsertByX(new PointF(xCoord, baseline), points);
                }
                else
                {
                    emptyIndices.Add(index);
                }
                continue;
            }

            float yCoord = baseline;
            float value = (float)dataPoint.__n8527a891e224136950ff32ca();
            // All of this is computed in float, unlike the double arithmetic of the public
            // overload.
            float height = (value - origin) / (float)(maxValue - minValue) * bounds.Height;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                yCoord += height;
            }
            else
            {
                yCoord -= height;
            }

            PointF point = new PointF(xCoord, yCoord);
            InsertByX(point, points);

            BarSegment errorBars = series.aqaz();
            double plusValue = 0d;
            double minusValue = 0d;
            float plusHeight = 0f;
            float minusHeight = 0f;
            if (errorBars != null)
            {
                switch (errorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case SeriesKind.Custom:
                        plusValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
                            ? errorBars.auno(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
                            : 0d;
                        minusValue = errorBars.__nef2d127de37b942baad06145().Count > index
                            ? errorBars.auno(errorBars.__nef2d127de37b942baad06145()[index])
                            : 0d;
                        break;
                    case SeriesKind.Fixed:
                        plusValue = errorBars.__nd4735e3a265e16eee03f5971();
                        minusValue = plusValue;
                        break;
                    case SeriesKind.Percentage:
                        plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                        minusValue = plusValue;
                        break;
                }
                // The range is read again from the value axis; it matches minValue and maxValue
                // above, since neither is transformed here.
                plusHeight = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                minusHeight = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
            }
            errorBars.auno(point, plusHeight, minusHeight);
        }

        // No sign tracking happens in this overload, so DrawSeries always receives signMode 1.
        DrawSeries(context, series, points, emptyIndices, baseline, isSecondaryAxis, plottingOrder, result, categoryAxis, bounds, 1);
        return result;
    }
}
