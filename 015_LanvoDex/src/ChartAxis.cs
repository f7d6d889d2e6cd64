using System.Drawing;
using System.Collections;
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartAxis
#if LANVODEX_015_CHART_TITLE // the axis title: its type ChartDocument is held nowhere, no built reader stores DmlChartAxisAttr.Title and nothing built reads it through ITitleSettings (its one user, 015 ChartTitleLayout, is not built)
    : ITitleSettings
#endif
{
    private const float LabelPadding = 153000f;

    private readonly AxisAttributeDefaults attributes;

    private readonly DmlChartAxisType axisType;

    private DataPoint2[] tickValues;

    private DataPoint2[] labelValues;

    private ChartRenderContext renderContext;

    private AxisCollection axisGroup;

    private RectangleF plotBounds;

    private bool hasPendingLayout;

    private readonly Hashtable collectedPoints = new Hashtable();

    public ChartAxis(DmlChartAxisType axisType)
    {
        this.axisType = axisType;
        attributes = new AxisAttributeDefaults();
    }

    internal bool Auto
    {
        get
        {
            return (bool)attributes.GetAxisAttribute(DmlChartAxisAttr.Auto);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.Auto, value);
        }
    }

    internal int AxisId
    {
        get
        {
            return (int)attributes.GetAxisAttribute(DmlChartAxisAttr.AxId);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.AxId, value);
        }
    }

    internal AxisPosition AxisPosition
    {
        get
        {
            return (AxisPosition)attributes.GetAxisAttribute(DmlChartAxisAttr.AxPos);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.AxPos, value);
        }
    }

    internal TimeUnit BaseTimeUnit
    {
        get
        {
            return (TimeUnit)attributes.GetAxisAttribute(DmlChartAxisAttr.BaseTimeUnit);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.BaseTimeUnit, value);
        }
    }

    internal int CrossAxisId
    {
        get
        {
            return (int)attributes.GetAxisAttribute(DmlChartAxisAttr.CrossAx);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.CrossAx, value);
        }
    }

    internal CrossBetween CrossBetween
    {
        get
        {
            return (CrossBetween)attributes.GetAxisAttribute(DmlChartAxisAttr.CrossBetween);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.CrossBetween, value);
        }
    }

    internal Crosses Crosses
    {
        get
        {
            return (Crosses)attributes.GetAxisAttribute(DmlChartAxisAttr.Crosses);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.Crosses, value);
        }
    }

    internal double CrossesAt
    {
        get
        {
            return (double)attributes.GetAxisAttribute(DmlChartAxisAttr.CrossesAt);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.CrossesAt, value);
        }
    }

    internal bool Delete
    {
        get
        {
            return (bool)attributes.GetAxisAttribute(DmlChartAxisAttr.Delete);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.Delete, value);
        }
    }

    internal ManualLayout DisplayUnits
    {
        get
        {
            return (ManualLayout)attributes.GetAxisAttribute(DmlChartAxisAttr.DispUnits);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.DispUnits, value);
        }
    }

    internal LabelAlignment LabelAlignment
    {
        get
        {
            return (LabelAlignment)attributes.GetAxisAttribute(DmlChartAxisAttr.LblAlgn);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.LblAlgn, value);
        }
    }

    internal int LabelOffset
    {
        get
        {
            return (int)attributes.GetAxisAttribute(DmlChartAxisAttr.LblOffset);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.LblOffset, value);
        }
    }

    internal ElementConfig MajorGridlines
    {
        get
        {
            return (ElementConfig)attributes.GetAxisAttribute(DmlChartAxisAttr.MajorGridlines);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.MajorGridlines, value);
        }
    }

    internal TickMark MajorTickMark
    {
        get
        {
            return (TickMark)attributes.GetAxisAttribute(DmlChartAxisAttr.MajorTickMark);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.MajorTickMark, value);
        }
    }

    internal ElementConfig MinorGridlines
    {
        get
        {
            return (ElementConfig)attributes.GetAxisAttribute(DmlChartAxisAttr.MinorGridlines);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.MinorGridlines, value);
        }
    }

    internal TickMark MinorTickMark
    {
        get
        {
            return (TickMark)attributes.GetAxisAttribute(DmlChartAxisAttr.MinorTickMark);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.MinorTickMark, value);
        }
    }

    internal TimeUnit MajorTimeUnit
    {
        get
        {
            return (TimeUnit)attributes.GetAxisAttribute(DmlChartAxisAttr.MajorTimeUnit);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.MajorTimeUnit, value);
        }
    }

    internal double MajorUnit
    {
        get
        {
            return (double)attributes.GetAxisAttribute(DmlChartAxisAttr.MajorUnit);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.MajorUnit, value);
        }
    }

    internal TimeUnit MinorTimeUnit
    {
        get
        {
            return (TimeUnit)attributes.GetAxisAttribute(DmlChartAxisAttr.MinorTimeUnit);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.MinorTimeUnit, value);
        }
    }

    internal double MinorUnit
    {
        get
        {
            return (double)attributes.GetAxisAttribute(DmlChartAxisAttr.MinorUnit);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.MinorUnit, value);
        }
    }

    internal bool NoMultiLevelLabel
    {
        get
        {
            return (bool)attributes.GetAxisAttribute(DmlChartAxisAttr.NoMultiLvlLbl);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.NoMultiLvlLbl, value);
        }
    }

    internal NamedActionState NumberFormat
    {
        get
        {
            return (NamedActionState)attributes.GetAxisAttribute(DmlChartAxisAttr.NumFmt);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.NumFmt, value);
        }
    }

    internal AxisScaling Scaling
    {
        get
        {
            if (attributes.GetAxisAttribute(DmlChartAxisAttr.Scaling) == null)
            {
                attributes.SetAxisAttribute(DmlChartAxisAttr.Scaling, new AxisScaling());
            }
            return (AxisScaling)attributes.GetAxisAttribute(DmlChartAxisAttr.Scaling);
        }
    }

    internal ElementConfig ShapeProperties
    {
        get
        {
            if (attributes.GetAxisAttribute(DmlChartAxisAttr.SpPr) == null)
            {
                attributes.SetAxisAttribute(DmlChartAxisAttr.SpPr, new ElementConfig());
            }
            return (ElementConfig)attributes.GetAxisAttribute(DmlChartAxisAttr.SpPr);
        }
    }

    internal TickLabelPosition TickLabelPosition
    {
        get
        {
            return (TickLabelPosition)attributes.GetAxisAttribute(DmlChartAxisAttr.TickLblPos);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.TickLblPos, value);
        }
    }

    internal int TickLabelSkip
    {
        get
        {
            return (int)attributes.GetAxisAttribute(DmlChartAxisAttr.TickLblSkip);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.TickLblSkip, value);
        }
    }

    internal int TickMarkSkip
    {
        get
        {
            return (int)attributes.GetAxisAttribute(DmlChartAxisAttr.TickMarkSkip);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.TickMarkSkip, value);
        }
    }

    internal ChartDocument2 TextProperties
    {
        get
        {
            if (attributes.GetAxisAttribute(DmlChartAxisAttr.TxPr) == null)
            {
                attributes.SetAxisAttribute(DmlChartAxisAttr.TxPr, new ChartDocument2());
            }
            return (ChartDocument2)attributes.GetAxisAttribute(DmlChartAxisAttr.TxPr);
        }
    }

#if LANVODEX_015_CHART_TITLE // the axis title: its type ChartDocument is held nowhere, no built reader stores DmlChartAxisAttr.Title and nothing built reads it through ITitleSettings (its one user, 015 ChartTitleLayout, is not built)
    public void ApplyNamedActions()
    {
        if (ChartHost != null && ChartHost.GetTitleText() == null)
        {
            ChartHost.SetTitleText(TextLayoutHelper.CreateTextContainer(""));
        }
    }

    public ChartDocument ChartHost
    {
        get
        {
            return (ChartDocument)attributes.GetAxisAttribute(DmlChartAxisAttr.Title);
        }
        set
        {
            attributes.SetAxisAttribute(DmlChartAxisAttr.Title, value);
        }
    }
#endif

    public TitlePosition TitlePosition
    {
        get
        {
            switch (AxisPosition)
            {
                default:
                    return TitlePosition.Top;
                case AxisPosition.Left:
                    return TitlePosition.Left;
                case AxisPosition.Right:
                    return TitlePosition.Right;
                case AxisPosition.Bottom:
                    return TitlePosition.Bottom;
                case AxisPosition.Top:
                    return TitlePosition.Top;
            }
        }
    }

    public bool IsTitleVisible
    {
        get
        {
            return false;
        }
    }

    public bool IsSupported
    {
        get
        {
            return false;
        }
    }

    internal DmlChartAxisType AxisType
    {
        get
        {
            return axisType;
        }
    }

    internal bool IsVerticalAxis
    {
        get
        {
            return AxisPosition == AxisPosition.Left || AxisPosition == AxisPosition.Right;
        }
    }

    internal ChartAxis CrossingAxis
    {
        get
        {
            return axisGroup.GetAxis(CrossAxisId);
        }
    }

    internal bool UsesCategoryLayout
    {
        get
        {
            if (CrossingAxis.CrossBetween != CrossBetween.Between)
            {
                return false;
            }
            if (axisType == DmlChartAxisType.Category)
            {
                return true;
            }
            return axisType == DmlChartAxisType.Date;
        }
    }

    internal DataPoint2[] LabelValues
    {
        get
        {
            if (labelValues == null)
            {
                labelValues = BuildLabelValues();
            }
            return labelValues;
        }
    }

    internal DataPoint2[] TickValues
    {
        get
        {
            if (tickValues == null)
            {
                tickValues = BuildTickValues();
            }
            return tickValues;
        }
    }

    internal float Span
    {
        get
        {
            return Math.Abs(MaxValue - MinValue);
        }
    }

    internal float MaxValue
    {
        get
        {
            return LabelValues[LabelValues.Length - 1].Value;
        }
    }

    internal float MinValue
    {
        get
        {
            return LabelValues[0].Value;
        }
    }

    internal float CrossPoint
    {
        get
        {
            if (!MathUtil.IsNearZero(CrossingAxis.CrossesAt))
            {
                switch (AxisType)
                {
                    case DmlChartAxisType.Series:
                    case DmlChartAxisType.Category:
                        return (float)CrossingAxis.CrossesAt + MinValue - 1f;
                    default:
                        return (float)CrossingAxis.CrossesAt;
                }
            }
            switch (CrossingAxis.Crosses)
            {
                case Crosses.Max:
                    return MaxValue;
                case Crosses.Min:
                    return MinValue;
                default:
                    return AutoZeroCrossPoint();
            }
        }
    }

    internal float TickLabelOffset
    {
        get
        {
            switch (CrossingAxis.TickLabelPosition)
            {
                case TickLabelPosition.Low:
                    return MinValue;
                case TickLabelPosition.High:
                    return MaxValue;
            }
            return CrossPoint;
        }
    }

    internal bool HasNoTickLabels
    {
        get
        {
            return TickLabelPosition == TickLabelPosition.None;
        }
    }

    internal bool IsLabelPlacementOutside
    {
        get
        {
            bool isLeftOrBottom = AxisPosition == AxisPosition.Left || AxisPosition == AxisPosition.Bottom;
            bool atHighEnd;
            if (IsReversedOrientation)
            {
                atHighEnd = TickLabelPosition == TickLabelPosition.Low;
            }
            else
            {
                atHighEnd = TickLabelPosition == TickLabelPosition.High;
            }
            bool atLowEnd;
            if (IsReversedOrientation)
            {
                atLowEnd = TickLabelPosition == TickLabelPosition.High;
            }
            else
            {
                atLowEnd = TickLabelPosition == TickLabelPosition.Low;
            }
            if (!isLeftOrBottom)
            {
                return atLowEnd;
            }
            if (!atHighEnd)
            {
                return true;
            }
            return atLowEnd;
        }
    }

    internal bool IsLabelNextTo
    {
        get
        {
            return TickLabelPosition == TickLabelPosition.NextTo;
        }
    }

    internal bool IsReversedOrientation
    {
        get
        {
            return Scaling.Orientation() == Orientation.MaxMin;
        }
    }

    internal bool HasPendingLayout
    {
        get
        {
            return hasPendingLayout;
        }
        set
        {
            hasPendingLayout = value;
        }
    }

    private string NumberFormatCode
    {
        get
        {
            if (NumberFormat != null)
            {
                return NumberFormat.Name();
            }
            return "";
        }
    }

    internal void SetAxisGroup(AxisCollection plotter)
    {
        axisGroup = plotter;
    }

    internal void SetPlotBounds(RectangleF bounds)
    {
        plotBounds = bounds;
    }

    internal void SetRenderContext(ChartRenderContext context)
    {
        renderContext = context;
    }

    internal void LayoutSeries(SeriesData series, ErrorBarModel errorBars, int count)
    {
        CollectPoints(series, count);
        if (errorBars != null)
        {
            if (errorBars.HasPlus())
            {
                CollectPoints(errorBars.PlusSeries(), count);
            }
            if (errorBars.HasMinus())
            {
                CollectPoints(errorBars.MinusSeries2(), count);
            }
        }
    }

    private void CollectPoints(SeriesData series, int count)
    {
        for (int i = 0; i < count; i++)
        {
            AddPoint(series.GetEntry(i));
        }
    }

    private void AddPoint(DataPoint2 point)
    {
        if (point == null)
        {
            return;
        }
        switch (axisType)
        {
            case DmlChartAxisType.Date:
            case DmlChartAxisType.Category:
            case DmlChartAxisType.Series:
                collectedPoints[point.Rank] = point;
                break;
            case DmlChartAxisType.Value:
                if (collectedPoints[0] == null)
                {
                    collectedPoints[0] = point;
                }
                else if (point.Value < ((DataPoint2)collectedPoints[0]).Value)
                {
                    collectedPoints[0] = point;
                }
                if (collectedPoints[1] == null)
                {
                    collectedPoints[1] = point;
                }
                else if (point.Value > ((DataPoint2)collectedPoints[1]).Value)
                {
                    collectedPoints[1] = point;
                }
                break;
        }
    }

    private DataPoint2[] BuildLabelValues()
    {
        DataPoint2[] array = new DataPoint2[collectedPoints.Count];
        collectedPoints.Values.CopyTo(array, 0);
        Array.Sort(array);
        switch (axisType)
        {
            case DmlChartAxisType.Value:
                array = BuildValueScale(array);
                break;
            case DmlChartAxisType.Date:
                array = BuildDateScale(array);
                break;
            default:
                array = AddCategorySlot(array);
                break;
        }
        return array;
    }

    private DataPoint2[] AddCategorySlot(DataPoint2[] values)
    {
        DataPoint2[] array = values;
        if (UsesCategoryLayout)
        {
            array = new DataPoint2[values.Length + 1];
            values.CopyTo(array, IsReversedOrientation ? 1 : 0);
            int index = IsReversedOrientation ? 0 : array.Length - 1;
            float value = NextCategoryValue(values);
            array[index] = new CategoryRange(index, value);
        }
        return array;
    }

    private float NextCategoryValue(DataPoint2[] values)
    {
        DataPoint2 edge;
        if (IsReversedOrientation)
        {
            edge = values[0];
        }
        else
        {
            edge = values[values.Length - 1];
        }
        float step;
        if (double.IsNaN(MajorUnit))
        {
            step = 1f;
        }
        else
        {
            step = (float)MajorUnit;
        }
        if (IsReversedOrientation)
        {
            step = -step;
        }
        if (axisType == DmlChartAxisType.Date || (axisType == DmlChartAxisType.Category && edge.IsEmpty()))
        {
            return (float)AddTimeUnits(DateTime.FromOADate(edge.Value), step).ToOADate();
        }
        return edge.Value + step;
    }

    private DataPoint2[] BuildDateScale(DataPoint2[] values)
    {
        string format = NumberFormat.Name();
        DateTime start = (double.IsNaN(Scaling.Maximum()) ? DateTime.FromOADate(values[0].Value) : DateTime.FromOADate(Scaling.Maximum()));
        DateTime end = (double.IsNaN(Scaling.Minimum()) ? DateTime.FromOADate(values[values.Length - 1].Value) : DateTime.FromOADate(Scaling.Minimum()));
        double step = (double.IsNaN(MajorUnit) ? 1.0 : ((float)MajorUnit));
        ArrayList dates = new ArrayList();
        DateTime current = start;
        while (current < end)
        {
            dates.Add(current);
            current = AddTimeUnits(current, step);
        }
        dates.Add(current);
        DataPoint2[] array = new DataPoint2[dates.Count];
        for (int i = 0; i < array.Length; i++)
        {
            DateTime date = (DateTime)dates[i];
            array[i] = new FormattedNumericValue(i, date.ToOADate(), format);
        }
        return AddCategorySlot(array);
    }

    private DateTime AddTimeUnits(DateTime date, double amount)
    {
        switch (MajorTimeUnit)
        {
            case TimeUnit.Days:
                return date.AddDays(amount);
            case TimeUnit.Years:
                return date.AddYears((int)amount);
            default:
                return date.AddMonths((int)amount);
        }
    }

    private DataPoint2[] BuildValueScale(DataPoint2[] values)
    {
        bool hasLowerBound = !double.IsNaN(Scaling.Maximum());
        bool hasUpperBound = !double.IsNaN(Scaling.Minimum());
        bool hasMajorUnit = !double.IsNaN(MajorUnit);
        double minimum;
        if (hasLowerBound)
        {
            minimum = Scaling.Maximum();
        }
        else if (values[0].Value > 0f)
        {
            minimum = 0f;
        }
        else
        {
            minimum = values[0].Value;
        }
        double maximum;
        if (hasUpperBound)
        {
            maximum = Scaling.Minimum();
        }
        else
        {
            maximum = values[values.Length - 1].Value;
        }
        if (HasPendingLayout && maximum == 1.0)
        {
            hasUpperBound = true;
        }
        double step;
        if (hasMajorUnit)
        {
            step = (float)MajorUnit;
        }
        else
        {
            step = ComputeMajorUnit(minimum, maximum, hasUpperBound);
        }
        double available = IsVerticalAxis ? plotBounds.Height : plotBounds.Width;
        DataPoint2[] array = null;
        for (int attempt = 0; attempt < 4; attempt++)
        {
            bool firstAttempt = attempt == 0;
            if (!hasLowerBound)
            {
                minimum = AlignMinimum(minimum, step, firstAttempt);
            }
            if (!hasUpperBound)
            {
                maximum = AlignMaximum(minimum, maximum, step, firstAttempt);
            }
            int count = (int)Math.Round((maximum - minimum) / step) + 1;
            array = new DataPoint2[count];
            for (int i = 0; i < count; i++)
            {
                array[i] = new FormattedNumericValue(i, minimum + step * i, NumberFormatCode);
            }
            if (hasMajorUnit)
            {
                return array;
            }
            if (available >= MeasureLabels(array))
            {
                return array;
            }
            step = NextNiceStep(step);
        }
        return array;
    }

    private double MeasureLabels(DataPoint2[] values)
    {
        float maxHeight = TextLayoutHelper.GetWidth(TextProperties, renderContext, false);
        float maxWidth = maxHeight;
        RunProperties runProperties = renderContext.StyleResolver().GetTextStyle().GetRunProperties();
        float availableWidth = plotBounds.Width;
        ShapeStyleBase shapeStyle = renderContext.StyleResolver().GetShapeStyle();
        foreach (DataPoint2 value in values)
        {
            SeriesTextSource text = TextLayoutHelper.CreateTextContainer(value.GetLabel());
            ChartLabel label = ChartLabel.Create(text, TextProperties, ShapeProperties, runProperties, availableWidth, renderContext, shapeStyle, true);
            RectangleF layoutSize = label.GetBounds();
            maxWidth = Math.Max(layoutSize.Width, maxWidth);
            RectangleF layoutSize2 = label.GetBounds();
            maxHeight = Math.Max(layoutSize2.Height, maxHeight);
        }
        float padding = TextLayoutHelper.GetWidth(new ChartDocument2(), renderContext, false) + LabelPadding;
        if (IsVerticalAxis)
        {
            return maxHeight * values.Length + padding;
        }
        return maxWidth * values.Length + padding;
    }

    private float AutoZeroCrossPoint()
    {
        if (AxisType == DmlChartAxisType.Category || AxisType == DmlChartAxisType.Date)
        {
            return MinValue;
        }
        if (MinValue > 0f)
        {
            return MinValue;
        }
        if (MaxValue >= 0f)
        {
            return 0f;
        }
        return MinValue;
    }

    private static double AlignMaximum(double minimum, double maximum, double step, bool firstAttempt)
    {
        double margin = 0.0;
        if (firstAttempt)
        {
            margin = step * 0.25;
        }
        double value = 0.0;
        for (int i = 0; value < maximum + margin; i++)
        {
            value = minimum + step * i;
        }
        return value;
    }

    private static double AlignMinimum(double minimum, double step, bool firstAttempt)
    {
        double margin = 0.0;
        if (firstAttempt)
        {
            margin = step * 0.25;
        }
        double value = 0.0;
        for (int i = 0; value > minimum - margin; i++)
        {
            value = 0.0 - step * i;
        }
        if (MathUtil.IsNearZero(minimum))
        {
            return minimum;
        }
        return value;
    }

    private static double NextNiceStep(double step)
    {
        double result = 0.0;
        int num = (int)Math.Floor(Math.Log10(step));
        double num2 = Math.Pow(10.0, num);
        double num3 = step / num2;
        if (num3 == 1.0)
        {
            result = 2.0 * num2;
        }
        else if (num3 == 2.0)
        {
            result = 5.0 * num2;
        }
        else
        {
            result = 10.0 * num2;
        }
        return result;
    }

    private static double ComputeMajorUnit(double minimum, double maximum, bool fixedMaximum)
    {
        double range = Math.Abs(maximum - minimum);
        int exponent = (int)Math.Log10(range);
        if (range * Math.Pow(10.0, exponent) < 1.0)
        {
            exponent--;
        }
        double magnitude = Math.Pow(10.0, exponent);
        double normalized = range / magnitude;
        if (fixedMaximum && (normalized == 1.0 || normalized == 2.0 || normalized == 5.0))
        {
            return range / 10.0;
        }
        if (normalized >= 1.0 && normalized < 2.0)
        {
            return 2.0 * (magnitude / 10.0);
        }
        if (normalized >= 2.0 && normalized < 5.0)
        {
            return 5.0 * (magnitude / 10.0);
        }
        if (normalized >= 5.0 && normalized < 10.0)
        {
            return 10.0 * (magnitude / 10.0);
        }
        return range / 10.0;
    }

    private DataPoint2[] BuildTickValues()
    {
        DataPoint2 first = LabelValues[0];
        if (DmlChartAxisType.Date == axisType)
        {
            return LabelValues;
        }
        if (axisType == DmlChartAxisType.Category && first.IsEmpty())
        {
            return LabelValues;
        }
        double number = MinorUnit;
        if (double.IsNaN(number))
        {
            double num = Math.Abs(LabelValues[1].Value - LabelValues[0].Value);
            if (DmlChartAxisType.Category == axisType)
            {
                num /= 2.0;
            }
            else
            {
                num /= 5.0;
            }
            number = num;
        }
        int num2 = (int)Math.Round(Span / number);
        DataPoint2[] array = new DataPoint2[num2 + 1];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = new FormattedNumericValue(i, MinValue + number * i, NumberFormatCode);
        }
        return array;
    }
}
