/// <summary>
/// A chart tick holding a value.
/// </summary>
internal class ChartSeriesOptions : AxisTick
{
    /// <summary>
    /// Value returned by GetValue; only the constructors set it.
    /// </summary>
    private float m_value;
    private bool m_visible;

    /// <summary>
    /// Delegates with visible set to true.
    /// </summary>
    public ChartSeriesOptions(int index, float value) : this(index, value, true)
    {
    }

    /// <summary>
    /// Passes DmlChartValueType.None to the base together with the index.
    /// </summary>
    public ChartSeriesOptions(int index, float value, bool visible) : base(index, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.None)
    {
        m_value = value;
        m_visible = visible;
    }

    internal override string GetLabel()
    {
        // The label is always empty, and IsStacked below always returns false.
        return "";
    }

    internal override float GetValue()
    {
        return m_value;
    }

    internal override bool IsStacked()
    {
        return false;
    }

    internal override bool IsVisible()
    {
        return m_visible;
    }
}
