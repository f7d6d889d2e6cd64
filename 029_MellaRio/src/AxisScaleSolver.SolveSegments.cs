/*
 * Works out an axis's minimum, maximum, major unit and a bound mode from a data range, and writes
 * them back through ref parameters. There are two routes. When layout.PrintGridlines() is false,
 * the major unit comes from the layout and the method returns before any scaling. Otherwise nice
 * steps from GetNiceStep bound the data, and the result goes on to SolveScale. In both routes,
 * data of one sign lying far from zero gets a tight range, and other one-sign data is pinned to
 * zero; the CenterVertically and PrintComments flags then set boundMode and decide which bounds
 * are replaced by layout values.
 */
using System;

internal partial class AxisScaleSolver
{
    private static void SolveSegments(ref double axisMax, ref double axisMin, ref double dataMin, ref double dataMax, ref double majorUnit, ref int boundMode, ChartLayout layout, bool checkType, double lengthA, double lengthB, bool optionA, bool optionB, bool optionC)
    {
        // The rounded copies are used only to test for a real spread; a range whose ends round to
        // the same value skips every sign-specific branch.
        double roundedMax = DrawingUtils.RoundToSignificantDigits(dataMax, DrawingUtils.CountSignificantDigits(dataMax));
        double roundedMin = DrawingUtils.RoundToSignificantDigits(dataMin, DrawingUtils.CountSignificantDigits(dataMin));
        // Without gridlines, the unit comes from layout.TopMargin() and the axis starts at the raw
        // data bounds; every exit from this block returns, so SolveScale is never reached here.
        if (!layout.PrintGridlines())
        {
            majorUnit = layout.TopMargin();
            axisMin = dataMin;
            axisMax = dataMax;
            if (roundedMax != roundedMin && dataMax > 0.0 && dataMin > 0.0)
            {
                double span = dataMax - dataMin;
                double step;
                double margin;
                GetNiceStep(span, out step, out margin);
                // This ratio compares distance from zero with spread. For example, dataMin 100 and
                // dataMax 110 give 100 / 10 = 10, so the axis stays near the data instead of
                // dropping to zero.
                if (dataMin / span >= 5.0)
                {
                    axisMin = dataMin - margin / 2.0;
                    axisMax = dataMin + margin;
                    double unit = Math.Abs(step);
                    int digits = DrawingUtils.CountSignificantDigits(unit);
                    // Steps up from zero in whole units, rounding each time to curb drift, until
                    // top is the first multiple of unit at or above axisMin.
                    double top = 0.0;
                    while (top < axisMin)
                    {
                        top = DrawingUtils.RoundToSignificantDigits(top, digits);
                        top += unit;
                    }
                    if (layout.PrintComments() && layout.CenterVertically())
                    {
                        digits = DrawingUtils.CountSignificantDigits(majorUnit);
                        double bottom = 0.0;
                        // Finds the first multiple of majorUnit above top; one unit less, given to
                        // UpperLimit, is the largest multiple not above top.
                        while (bottom <= top)
                        {
                            bottom = DrawingUtils.RoundToSignificantDigits(bottom, digits);
                            bottom += majorUnit;
                        }
                        layout.UpperLimit(bottom - majorUnit);
                        // Once the limit is set, dataMin and axisMin are read back from
                        // layout.BottomMargin() rather than kept as computed.
                        dataMin = layout.BottomMargin();
                        axisMin = layout.BottomMargin();
                    }
                }
                else
                {
                    if (layout.PrintComments() && layout.CenterVertically())
                    {
                        layout.UpperLimit(0.0);
                        dataMin = layout.BottomMargin();
                    }
                    axisMin = 0.0;
                }
            }
            else if (roundedMax != roundedMin && dataMax < 0.0 && dataMin < 0.0)
            {
                // Here span is negative, so dataMin / span is still positive and the same 5.0 test
                // applies, with min and max roles mirrored.
                double span = dataMin - dataMax;
                double step;
                double margin;
                GetNiceStep(span, out step, out margin);
                if (dataMin / span >= 5.0)
                {
                    axisMax = dataMax - margin / 2.0;
                    axisMin = dataMax + margin;
                    double unit = Math.Abs(step);
                    int digits = DrawingUtils.CountSignificantDigits(unit);
                    double low = 0.0;
                    // Steps down from zero until low is the first multiple of unit at or below
                    // axisMax.
                    while (low > axisMax)
                    {
                        low = DrawingUtils.RoundToSignificantDigits(low, digits);
                        low -= unit;
                    }
                    if (layout.CenterVertically() && layout.PrintComments())
                    {
                        digits = DrawingUtils.CountSignificantDigits(majorUnit);
                        double gap = 0.0;
                        // Mirrors the positive case: gap + majorUnit is the smallest multiple of
                        // majorUnit not below low.
                        while (gap >= low)
                        {
                            gap = DrawingUtils.RoundToSignificantDigits(gap, digits);
                            gap -= majorUnit;
                        }
                        layout.LowerLimit(gap + majorUnit);
                        dataMax = layout.LeftMargin();
                        axisMax = layout.LeftMargin();
                    }
                }
                else
                {
                    if (layout.CenterVertically() && layout.PrintComments())
                    {
                        layout.LowerLimit(0.0);
                        dataMax = layout.LeftMargin();
                    }
                    axisMax = 0.0;
                }
            }
            // With both flags set, boundMode starts at 3. A zero dataMin gives 2, and a zero
            // dataMax gives 1, which wins if both are zero.
            if (layout.CenterVertically() && layout.PrintComments())
            {
                boundMode = 3;
                if (dataMin == 0.0)
                {
                    layout.UpperLimit(0.0);
                    boundMode = 2;
                    axisMin = 0.0;
                }
                if (dataMax == 0.0)
                {
                    layout.LowerLimit(0.0);
                    boundMode = 1;
                    axisMax = 0.0;
                }
                return;
            }
            // Reached only when the two flags are not both set; when neither is set, control falls
            // through to the block that takes both bounds from the layout.
            if (!layout.CenterVertically())
            {
                if (layout.PrintComments())
                {
                    boundMode = 1;
                    axisMax = layout.LeftMargin();
                    dataMax = layout.LeftMargin();
                    return;
                }
            }
            else if (!layout.PrintComments())
            {
                boundMode = 2;
                axisMin = layout.BottomMargin();
                dataMin = layout.BottomMargin();
                return;
            }
            boundMode = 2;
            axisMin = layout.BottomMargin();
            axisMax = layout.LeftMargin();
            dataMin = layout.BottomMargin();
            dataMax = layout.LeftMargin();
            return;
        }

        // With gridlines, each data end gets its own nice step, and the axis bound is whichever of
        // the data value and the step bound lies further out.
        double minStep;
        double minBound;
        double maxStep;
        double maxBound;
        GetNiceStep(dataMin, out minStep, out minBound);
        GetNiceStep(dataMax, out maxStep, out maxBound);
        axisMin = dataMin < minBound ? dataMin : minBound;
        axisMax = dataMax > maxBound ? dataMax : maxBound;
        // The larger step by magnitude is the major unit until a branch below replaces it.
        majorUnit = Math.Abs(maxStep) > Math.Abs(minStep) ? Math.Abs(maxStep) : Math.Abs(minStep);
        if (roundedMax != roundedMin && dataMax > 0.0 && dataMin > 0.0)
        {
            double span = DrawingUtils.SubtractWithPrecision(dataMax, dataMin);
            double step;
            double margin;
            GetNiceStep(span, out step, out margin);
            if (dataMin / span >= 5.0)
            {
                axisMin = DrawingUtils.SubtractWithPrecision(dataMin, margin / 2.0);
                axisMax = dataMin + margin;
                majorUnit = Math.Abs(step);
                // If the spread covers eight or more units, NormalizeUp adjusts the unit in place.
                if (DrawingUtils.SubtractWithPrecision(dataMax, dataMin) / majorUnit >= 8.0)
                    NormalizeUp(ref majorUnit);
                int digits = DrawingUtils.CountSignificantDigits(majorUnit);
                // (3·dataMin − dataMax)/2 is half the spread below dataMin, floored to a multiple
                // of the unit. For example, dataMin 100, dataMax 110 and unit 2 give (300 − 110)/4
                // = 47.5, then 47, so start is 94.
                double start = DrawingUtils.RoundToSignificantDigits(Math.Floor((3.0 * dataMin - dataMax) / (2.0 * majorUnit)) * majorUnit, digits);
                if (layout.PrintComments() && layout.CenterVertically())
                {
                    layout.UpperLimit(start);
                    axisMin = start;
                }
            }
            else
            {
                if (layout.PrintComments() && layout.CenterVertically())
                    layout.UpperLimit(0.0);
                axisMin = 0.0;
            }
        }
        else if (roundedMax != roundedMin && dataMax < 0.0 && dataMin < 0.0)
        {
            double span = dataMin - dataMax;
            double step;
            double margin;
            GetNiceStep(span, out step, out margin);
            if (dataMin / span >= 5.0)
            {
                axisMax = dataMax - margin / 2.0;
                axisMin = dataMax + margin;
                majorUnit = Math.Abs(step);
                if ((dataMax - dataMin) / majorUnit >= 8.0)
                    NormalizeUp(ref majorUnit);
                int digits = DrawingUtils.CountSignificantDigits(majorUnit);
                double end = 0.0;
                // Steps down from zero until end is within three units above dataMax. For example,
                // dataMax −100 and unit 10 stop at end −70, because −70 − 30 = −100 is no longer
                // greater than −100.
                while (end - 3.0 * majorUnit > dataMax)
                {
                    end = DrawingUtils.RoundToSignificantDigits(end, digits);
                    end -= majorUnit;
                }
                if (layout.CenterVertically() && layout.PrintComments())
                {
                    layout.LowerLimit(end);
                    axisMax = end;
                }
            }
            else
            {
                if (layout.CenterVertically() && layout.PrintComments())
                    layout.LowerLimit(0.0);
                axisMax = 0.0;
            }
        }
        else if (roundedMax != roundedMin && dataMax > 0.0 && dataMin < 0.0)
        {
            double span = dataMax - dataMin;
            double step;
            double margin;
            GetNiceStep(span, out step, out margin);
            majorUnit = Math.Abs(step);
            // This branch uses a strict threshold of more than 8.5 units, not eight or more.
            if ((dataMax - dataMin) / majorUnit > 8.5)
                NormalizeUp(ref majorUnit);
        }

        if (layout.CenterVertically() && layout.PrintComments())
        {
            boundMode = 3;
            // A single repeated positive value is handled like a zero minimum, and a repeated
            // negative value like a zero maximum.
            if (dataMin == 0.0 || (dataMax == dataMin && dataMax > 0.0))
            {
                layout.UpperLimit(0.0);
                boundMode = 2;
                axisMin = 0.0;
            }
            if (dataMax == 0.0 || (dataMax == dataMin && dataMax < 0.0))
            {
                layout.LowerLimit(0.0);
                boundMode = 1;
                axisMax = 0.0;
            }
        }
        else if (!layout.CenterVertically() && layout.PrintComments())
        {
            boundMode = 1;
            axisMax = layout.LeftMargin();
            dataMax = layout.LeftMargin();
        }
        else if (layout.CenterVertically() && !layout.PrintComments())
        {
            boundMode = 2;
            axisMin = layout.BottomMargin();
            dataMin = layout.BottomMargin();
        }
        else
        {
            boundMode = 2;
            axisMin = layout.BottomMargin();
            axisMax = layout.LeftMargin();
            dataMin = layout.BottomMargin();
            dataMax = layout.LeftMargin();
            // When neither flag is set, the unit is recomputed from the layout's bounds, and
            // unlike the other branches the step is kept without Math.Abs.
            double range = DrawingUtils.SubtractWithPrecision(dataMax, dataMin);
            double step;
            double margin;
            GetNiceStep(range, out step, out margin);
            majorUnit = step;
        }

        // When checkType is set and the chart type fails IsValueToken, the computed bounds stand
        // and SolveScale is skipped.
        if (checkType && !IsValueToken(layout.Model()))
            return;
        SolveScale(layout, axisMin, axisMax, ref majorUnit, boundMode, lengthA, lengthB, optionA, optionB, optionC);
    }

    /// <summary>
    /// Kind5 and Kind4 are tested first, so they return false even for a multi-series chart.
    /// Multi-series charts and Kind57, Kind58 and Kind59 return true, and any other type returns
    /// false.
    /// </summary>
    private static bool IsValueToken(ChartView view)
    {
        if (view.GetChartType() == PatternKind2.Kind5 || view.GetChartType() == PatternKind2.Kind4)
            return false;
        if (view.IsMultiSeriesType() || view.GetChartType() == PatternKind2.Kind57 || view.GetChartType() == PatternKind2.Kind59 || view.GetChartType() == PatternKind2.Kind58)
            return true;
        return false;
    }
}
