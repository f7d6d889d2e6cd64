/*
 * Computes axis tick values and scale limits for a chart axis and writes them back to the
 * AxisScale3, alongside two standalone helpers: one turns entry values into a list of ints, the
 * other checks the kinds of a renderer's formula tokens. ArrangeSegment drives the axis work:
 * ComputeBounds picks the stepping mode, the step and the rounded ends, EmitCoordinates fills the
 * caller's ticks list in descending order, and MeasureOffset sums label sizes so the step can be
 * widened until the labels fit. Each pass clears and refills the same ticks list. The scale object
 * is both read and written throughout, so the order of these calls matters.
 */
using System;
using System.Drawing;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LayoutSolver
{
    /// <summary>
    /// Returns a new list holding ConvertToInt of each entry's GetValue, in entry order; an empty
    /// input gives an empty list.
    /// </summary>
    internal static ArrayList CollectNodes(ArrayList entries, bool flag)
    {
        ArrayList result = new ArrayList();
        int index = 0;
        while (index < entries.Count)
        {
            int value = LayoutSolver.ConvertToInt(((IEntry)entries[index]).GetValue(), flag);
            result.Add(value);
            index = index + 1;
        }
        return result;
    }
    internal static void ArrangeSegment(Canvas context, AxisScale3 scale, double maxValue, double minValue, ArrayList ticks, TokenKind5 kind, Rectangle bounds, bool horizontal, DataSeries2 series)
    {
        double startMax = maxValue;
        double startMin = minValue;
        scale.Renderer();
        // An all-zero range would leave no span to step through, so it is replaced by a default
        // maximum of 10 with a minimum scale of 1.
        if (maxValue == minValue && maxValue == 0)
        {
            scale.SetMaximumScale(10);
            maxValue = 10;
            startMax = 10;
            scale.SetMinimumScale(1);
        }
        bool autoMax = scale.IsAutoMaximum();
        bool autoMin = scale.IsAutoMinimum();
        double step = 0;
        int mode = 1;
        bool percent = series.IsPercent();
        if (percent)
        {
            if (maxValue == 100 && scale.IsAutoMaximum())
            {
                scale.SetMaximumScale(100);
            }
            if (minValue >= 1 && scale.IsAutoMinimum())
            {
                scale.SetMinimumScale(1);
            }
        }
        double upper = 0;
        double lower = 0;
        LayoutSolver.ComputeBounds(ref upper, ref lower, ref minValue, ref maxValue, ref step, ref mode, scale, horizontal);
        LayoutSolver.EmitCoordinates(scale, mode, step, lower, upper, ticks, startMax, startMin, autoMax, autoMin, percent);
        int offset = LayoutSolver.MeasureOffset(context, scale, horizontal, series, bounds);
        int available = 0;
        // The space the labels may take comes from the renderer's header style when the kind is
        // supported, otherwise from the plot bounds along the axis direction.
        if (scale.Renderer().IsSupportedKind())
        {
            if (horizontal)
            {
                available = (int)scale.Renderer().HeaderStyle().Width();
            }
            else
            {
                available = (int)scale.Renderer().HeaderStyle().Height();
            }
        }
        else
        {
            if (horizontal)
            {
                available = bounds.Width;
            }
            else
            {
                available = bounds.Height;
            }
        }
        // Each pass adds 1 to the step, in log-scale units, and rebuilds the ticks, so there are
        // fewer labels. It stops once the labels fit, only three ticks remain, or there is no
        // space to compare against.
        while (scale.IsAutoMajorUnit() && ticks.Count > 3 && offset > available && available != 0)
        {
            step = step + 1;
            LayoutSolver.EmitCoordinates(scale, mode, step, lower, upper, ticks, startMax, startMin, autoMax, autoMin, percent);
            offset = LayoutSolver.MeasureOffset(context, scale, horizontal, series, bounds);
        }
        if (ticks.Count < 2)
        {
            return;
        }
        // The ticks are in descending order, so the first is the new maximum and the last is the
        // new minimum, both converted back from log scale.
        scale.SetMaximumScale(scale.FromLogScale((double)ticks[0]));
        scale.SetMinimumScale(scale.FromLogScale((double)ticks[ticks.Count - 1]));
        if (scale.IsAutoMajorUnit())
        {
            scale.SetMajorUnit(scale.FromLogScale(step));
        }
        if (scale.IsAutoMinorUnit())
        {
            scale.SetMinorUnit(scale.MajorUnit());
        }
    }
    /// <summary>
    /// Picks the mode: 1 walks down from a fixed maximum, 2 walks up from the lower end. It also
    /// sets the tick range and the step, which defaults to 1 unless a fixed major unit is given.
    /// When a limit is fixed, the matching ref value is replaced by that limit in log scale.
    /// </summary>
    private static void ComputeBounds(ref double upper, ref double lower, ref double minValue, ref double maxValue, ref double step, ref int mode, AxisScale3 scale, bool horizontal)
    {
        double low;
        double high;
        step = 1;
        if (scale.IsAutoMajorUnit())
        {
            // With an automatic unit the ends are rounded outward: the minimum through
            // TruncateNegated, the maximum through TruncateMagnitude.
            low = LayoutSolver.TruncateNegated(minValue);
            high = LayoutSolver.TruncateMagnitude(maxValue);
        }
        else
        {
            step = scale.ToLogScale(scale.MajorUnit());
            low = (int)minValue;
            // With a fixed unit the ends are cast to int, which truncates toward zero, and one
            // step is added to the top.
            high = (int)maxValue + step;
        }
        lower = low;
        upper = high;
        if (scale.IsAutoMaximum() && scale.IsAutoMinimum())
        {
            // When both limits are automatic and the range is non-negative, the axis is anchored
            // at 0 rather than at the rounded minimum.
            if (low >= 0 && high >= 0)
            {
                scale.SetMinimumScale(scale.FromLogScale(0));
                mode = 2;
                lower = 0;
                return;
            }
            scale.SetMinimumScale(scale.FromLogScale(low));
            mode = 2;
            lower = low;
            return;
        }
        if (!scale.IsAutoMaximum() && scale.IsAutoMinimum())
        {
            mode = 1;
            upper = scale.ToLogScale(scale.MaximumScale());
            maxValue = upper;
            return;
        }
        if (scale.IsAutoMaximum() && !scale.IsAutoMinimum())
        {
            mode = 2;
            lower = scale.ToLogScale(scale.MinimumScale());
            minValue = lower;
            return;
        }
        mode = 2;
        lower = scale.ToLogScale(scale.MinimumScale());
        upper = scale.ToLogScale(scale.MaximumScale());
        minValue = scale.ToLogScale(scale.MinimumScale());
        maxValue = scale.ToLogScale(scale.MaximumScale());
    }
    /// <summary>
    /// Clears ticks and refills them from the bounds. Values past a fixed limit are replaced by
    /// that limit, and every branch leaves the list in descending order.
    /// </summary>
    private static void EmitCoordinates(AxisScale3 scale, int mode, double step, double lower, double upper, ArrayList ticks, double startMax, double startMin, bool autoMax, bool autoMin, bool percent)
    {
        double value;
        ticks.Clear();
        if (mode == 1)
        {
            value = upper;
            // The AbsDifference test lets one value just under lower through, which covers
            // floating drift. Example: upper 10, lower 0, step 2 gives 10, 8, 6, 4, 2, 0, then
            // stops at -2 because its difference of 2 is not under the step.
            while (value >= lower || GeometryHelper2.AbsDifference(lower, value) < step)
            {
                if (!scale.IsAutoMinimum() && value < scale.LowerBound())
                {
                    ticks.Add(scale.LowerBound());
                }
                else
                {
                    ticks.Add(value);
                }
                value = value - step;
            }
            return;
        }
        if (mode == 2)
        {
            value = lower;
            // The second condition adds one tick past upper unless the last one lands on it.
            // Example: lower 0, upper 9, step 2 gives 0 through 8, then 10 because 10 < 11, then
            // stops at 12.
            while (value <= upper || value < upper + step)
            {
                if (!scale.IsAutoMaximum() && value > scale.UpperBound())
                {
                    ticks.Add(scale.UpperBound());
                }
                else
                {
                    ticks.Add(value);
                }
                value = value + step;
            }
            ticks.Reverse();
            return;
        }
        // Otherwise ticks are built from 0 up to upper and reversed, then the negative values
        // below 0 are appended going down, so the order stays descending across zero.
        value = 0;
        while (value <= upper || GeometryHelper2.AbsDifference(value, upper) < step)
        {
            if (!scale.IsAutoMaximum() && value > scale.UpperBound())
            {
                ticks.Add(scale.UpperBound());
            }
            else
            {
                ticks.Add(value);
            }
            value = value + step;
        }
        ticks.Reverse();
        value = 0 - step;
        while (value >= lower || GeometryHelper2.AbsDifference(lower, value) < step)
        {
            if (!scale.IsAutoMinimum() && value < scale.LowerBound())
            {
                ticks.Add(scale.LowerBound());
            }
            else
            {
                ticks.Add(value);
            }
            value = value - step;
        }
    }
    /// <summary>
    /// Rounds away from zero to an int: 2.3 gives 3 and -2.3 gives -3.
    /// </summary>
    private static int CeilingAwayFromZero(double value)
    {
        if (value >= 0)
        {
            return (int)Math.Ceiling(value);
        }
        return -(int)Math.Ceiling(-value);
    }
    /// <summary>
    /// Returns the total pixel length the tick labels take along the axis, measured over
    /// scale.TickValues. It is 0 when labels are turned off.
    /// </summary>
    private static int MeasureOffset(Canvas context, AxisScale3 scale, bool horizontal, DataSeries2 series, Rectangle bounds)
    {
        int formatKey = 18;
        if (scale.LabelOrientation() == Orientation.None)
        {
            return 0;
        }
        PageRenderer2 renderer = scale.Renderer();
        LabelStyle style = scale.TickLabelStyle();
        DataPoint point = series.Points().ItemAt(0);
        string format = point != null ? point.NumberFormat() : "";
        bool dateFormat = point != null ? point.IsDateFormat() : false;
        bool useSourceFormat = false;
        // Labels use the number format of the first data point only when the label style is linked
        // to the source and that point exists.
        if (style.IsLinkedToSource() && point != null)
        {
            useSourceFormat = true;
        }
        int offset = 0;
        int index = 0;
        while (index < scale.TickValues.Count)
        {
            double value = scale.FromLogScale((double)scale.TickValues[index]);
            // Percent values are divided by 100 and given a fixed format, which applies only on
            // the source-format path.
            if (series.IsPercent())
            {
                value = value / 100;
                format = RecordTableEnumerator.b("", formatKey);
            }
            string text;
            if (useSourceFormat)
            {
                text = CellTextRenderer.FormatValue(renderer.PrintOptions(), value, format, dateFormat);
            }
            else
            {
                text = AxisGridPainter.FormatCellValue(scale, value);
            }
            Size area = new Size(bounds.Width, bounds.Height);
            Size size = TextMeasurer2.MeasureText(renderer.TextContext(), text, style.Font(), style.Rotation(), area, Alignment4.Center, Alignment4.Center);
            // The first and last labels add only half their size because they are centred on the
            // axis ends. Every label then subtracts 1 or 2 pixels of overlap. Example: three
            // labels 20 wide give 9 + 18 + 9 = 36.
            bool isEdge = index == 0 || index == scale.TickValues.Count - 1;
            if (horizontal)
            {
                if (isEdge)
                {
                    offset = offset + size.Width / 2;
                }
                else
                {
                    offset = offset + size.Width;
                }
            }
            else
            {
                if (isEdge)
                {
                    offset = offset + size.Height / 2;
                }
                else
                {
                    offset = offset + size.Height;
                }
            }
            if (isEdge)
            {
                offset = offset - 1;
            }
            else
            {
                offset = offset - 2;
            }
            index = index + 1;
        }
        return (int)(offset + 0.5);
    }
    /// <summary>
    /// Rounds up: for a positive value, Truncate of it plus one when that drops a fraction; for a
    /// negative value, the negated Truncate of its magnitude.
    /// </summary>
    private static double TruncateMagnitude(double value)
    {
        double result = 0;
        bool positive = true;
        if (value < 0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        if (positive)
        {
            result = GeometryHelper2.Truncate(value);
            if (result != value)
            {
                result = result + 1;
            }
            return result;
        }
        double truncated = GeometryHelper2.Truncate(value);
        return -truncated;
    }
    /// <summary>
    /// Rounds down, the mirror of TruncateMagnitude: a positive value is truncated, and a negative
    /// one goes one further from zero when truncation drops a fraction.
    /// </summary>
    private static double TruncateNegated(double value)
    {
        double result = 0;
        bool positive = true;
        if (value < 0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        if (positive)
        {
            double truncated = GeometryHelper2.Truncate(value);
            return truncated;
        }
        result = GeometryHelper2.Truncate(value);
        if (result != value)
        {
            result = result + 1;
        }
        return -result;
    }
    /// <summary>
    /// Returns false if any token is a NameX, Area3D or Ref3D reference. Otherwise it returns true
    /// only if some token reports IsSimple, so an empty token list gives false.
    /// </summary>
    private static bool IsSimpleFormula(PageRenderer2 renderer)
    {
        int index = 0;
        while (index < renderer.SheetsView().Count)
        {
            FormulaCell token = renderer.SheetsView()[index];
            if (token.Kind() == TokenKind5.NameX || token.Kind() == TokenKind5.Area3D || token.Kind() == TokenKind5.Ref3D)
            {
                return false;
            }
            index = index + 1;
        }
        int position = 0;
        while (position < renderer.SheetsView().Count)
        {
            FormulaCell token = renderer.SheetsView()[position];
            if (token.IsSimple())
            {
                return true;
            }
            position = position + 1;
        }
        return false;
    }
}
