/// <summary>
/// Groups four chart settings objects. The chart format and the layout are plain stored values that
/// stay null until set. The shape format and the axes object are created on first read, so those
/// two getters never return null.
/// </summary>
internal class ChartProperties
{
    private SeriesStyle shapeFormat;
    private spr᳨ axes;
    private LayoutSettings chartFormat;
    private spr᷐ layout;

    internal LayoutSettings ChartFormat()
    {
        return chartFormat;
    }

    internal void SetChartFormat(LayoutSettings value)
    {
        chartFormat = value;
    }

    internal SeriesStyle ShapeFormat()
    {
        if (shapeFormat == null)
        {
            shapeFormat = new SeriesStyle();
        }
        return shapeFormat;
    }

    internal spr᷐ Layout()
    {
        return layout;
    }

    internal void SetLayout(spr᷐ value)
    {
        layout = value;
    }

    internal spr᳨ Axes()
    {
        if (axes == null)
        {
            axes = new spr᳨();
        }
        return axes;
    }
}
