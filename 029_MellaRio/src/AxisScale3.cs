// Class held by no folder: the scale of one chart axis as the chart layout and painters use it (limits and
// whether they are automatic, units, crossing, log base, reversed order, label box and tick values), written
// from its callers (PageRenderer2, which makes one per axis, LayoutSolver, LayoutEngine, ChartLayout2/3,
// AxisGridPainter). Members so far: the scale state under the names the callers use; the members giving
// captions, painters and label styles, and the obfuscated ones (aowv, aoxq(), ...), are still to be written.
using System;
using System.Collections;

internal class AxisScale3
{
    private PageRenderer2 renderer;
    private double minValue;
    private double maxValue = 1;
    private bool autoMin = true;
    private bool autoMax = true;
    private double majorUnit;
    private double minorUnit;
    private bool autoMajorUnit = true;
    private double crossValue;
    private double logBase;
    private bool reversed;
    private bool crossBetween = true;

    internal ScaleMode Mode;
    internal bool Enabled = true;

    // State kept by LayoutSolver while it tries a layout.
    internal ScaleMode SavedMode;
    internal double SavedMaxValue;
    internal double SavedMinValue;
    internal double SavedMinorUnit;
    internal double SavedLogBase;

    // Size of the largest tick label, where the labels go (0 next to the axis) and the values of the ticks.
    internal float LabelWidth;
    internal float LabelHeight;
    internal int LabelPosition;
    internal ArrayList TickValues = new ArrayList();
    internal ArrayList Values = new ArrayList();

    internal AxisScale3(PageRenderer2 renderer, ScaleMode mode)
    {
        this.renderer = renderer;
        Mode = mode;
    }

    internal PageRenderer2 Renderer()
    {
        return renderer;
    }

    internal PageRenderer2 GetRenderer()
    {
        return renderer;
    }

    // The chart renderer that owns the axis, under the other names the painters and LayoutSolver use.
    internal PageRenderer2 GetOwner()
    {
        return renderer;
    }

    internal PageRenderer2 GetPage()
    {
        return renderer;
    }

    internal PageRenderer2 Page()
    {
        return renderer;
    }

    // Where the axis labels go (0 none, 1 low side, 2 high side, 3 next to the crossing); set and read by LayoutSolver.
    internal int Placement;

    internal ScaleMode GetMode()
    {
        return Mode;
    }

    internal ScaleMode GetScaleMode()
    {
        return Mode;
    }

    internal double MinValue()
    {
        return minValue;
    }

    internal double Minimum()
    {
        return minValue;
    }

    internal double GetMinimum()
    {
        return minValue;
    }

    internal double GetMin()
    {
        return minValue;
    }

    internal double MaxValue()
    {
        return maxValue;
    }

    internal double Maximum()
    {
        return maxValue;
    }

    internal double GetMaximum()
    {
        return maxValue;
    }

    internal double GetMax()
    {
        return maxValue;
    }

    // Setting a limit makes it fixed (no longer computed from the data).
    internal void SetMinValue(double value)
    {
        minValue = value;
        autoMin = false;
    }

    internal void SetMinimum(double value)
    {
        SetMinValue(value);
    }

    internal void SetMaxValue(double value)
    {
        maxValue = value;
        autoMax = false;
    }

    internal void SetMaximum(double value)
    {
        SetMaxValue(value);
    }

    internal void SetMin(double value)
    {
        SetMinValue(value);
    }

    internal void SetMax(double value)
    {
        SetMaxValue(value);
    }

    internal bool IsAutoMin()
    {
        return autoMin;
    }

    internal bool IsAutoMinimum()
    {
        return autoMin;
    }

    internal bool IsMinAuto()
    {
        return autoMin;
    }

    internal bool IsAutoMax()
    {
        return autoMax;
    }

    internal bool IsAutoMaximum()
    {
        return autoMax;
    }

    internal bool IsMaxAuto()
    {
        return autoMax;
    }

    internal double MajorUnit()
    {
        return majorUnit;
    }

    internal double GetMajorUnit()
    {
        return majorUnit;
    }

    internal void SetMajorUnit(double value)
    {
        majorUnit = value;
        autoMajorUnit = false;
    }

    internal bool IsAutoMajorUnit()
    {
        return autoMajorUnit;
    }

    internal double MinorUnit()
    {
        return minorUnit;
    }

    internal double GetMinorUnit()
    {
        return minorUnit;
    }

    internal void SetMinorUnit(double value)
    {
        minorUnit = value;
    }

    // The layout sets the minor unit under this name (a half or a fifth of the major unit it has just set).
    internal void aoxp(double value)
    {
        minorUnit = value;
    }

    internal double CrossValue()
    {
        return crossValue;
    }

    internal double GetCrossesAt()
    {
        return crossValue;
    }

    internal double CrossesAt()
    {
        return crossValue;
    }

    internal void SetCrossValue(double value)
    {
        crossValue = value;
    }

    internal void SetCrossesAt(double value)
    {
        SetCrossValue(value);
    }

    // Whether the other axis crosses between categories (not on a category).
    internal bool IsBetweenCategories()
    {
        return crossBetween;
    }

    internal bool IsCrossBetween()
    {
        return crossBetween;
    }

    internal bool CrossesBetween()
    {
        return crossBetween;
    }

    internal bool IsReversed()
    {
        return reversed;
    }

    internal double LogBase()
    {
        return logBase;
    }

    internal void SetLogBase(double value)
    {
        logBase = value;
    }

    // A log base of 0 means a linear scale.
    internal bool IsLogarithmic()
    {
        return logBase > 0;
    }

    internal bool IsLogScale()
    {
        return IsLogarithmic();
    }

    internal double ToLogValue(double value)
    {
        return Math.Log(value, logBase);
    }

    internal double ToLog(double value)
    {
        return ToLogValue(value);
    }

    internal double ToLogScale(double value)
    {
        return ToLogValue(value);
    }

    internal double ScaleValue(double value)
    {
        return ToLogValue(value);
    }

    internal double Transform(double value)
    {
        return ToLogValue(value);
    }

    // A value as it is placed on the axis: its logarithm on a log scale, else itself.
    internal double TransformValue(double value)
    {
        return IsLogarithmic() ? ToLogValue(value) : value;
    }

    internal double FromLogScale(double value)
    {
        return Math.Pow(logBase, value);
    }
}
