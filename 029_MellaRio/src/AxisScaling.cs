// Written from its caller ChartAxisReader: the c:scaling values read (ECMA-376 CT_Scaling: logBase, orientation, max, min), applied to a value axis.
internal class AxisScaling
{
    public double LogBase { get; set; } = 10;

    public bool IsLogScale { get; set; }

    public bool IsReversed { get; set; }

    // Unset when the element was absent: the axis keeps its automatic bound.
    public double? Max { get; set; }

    public double? Min { get; set; }

    public void ApplyTo(IAxisScale axis)
    {
        if (axis == null)
            return;
        axis.IsLogScale = IsLogScale;
        if (IsLogScale)
            axis.LogBase = LogBase;
        axis.IsReversed = IsReversed;
        if (Max.HasValue)
            axis.MaxValue = Max.Value;
        if (Min.HasValue)
            axis.MinValue = Min.Value;
    }
}
