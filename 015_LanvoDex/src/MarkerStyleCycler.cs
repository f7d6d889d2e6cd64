using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// It provides the colors for series and data points and the markers when rendering charts.
/// </summary>
internal class MarkerStyleCycler : ChartStyle
{

    private static readonly MarkerStyle[] _markers = {MarkerStyle.Diamond,
            MarkerStyle.Square,
            MarkerStyle.Triangle,
            MarkerStyle.X,
            MarkerStyle.Star,
            MarkerStyle.Circle,
            MarkerStyle.Plus,
            MarkerStyle.Dot,
            MarkerStyle.Dash};

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="chart"></param>
    public MarkerStyleCycler(ChartContext chart) :
        base(chart)
    {
        this.Engine = new ColorReference(ColorStyleReader.GetColorTransforms(chart.ChartColorStyle), 
            ColorStyleReader.GetColorStyle(chart.ChartColorStyle, false), 
            ColorStyleReader.GetEffectStyle(chart.ChartColorStyle));
    }

    /// <summary>
    /// Gets the fill color at an index.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    internal override ColorItem CreateFillAt(int index)
    {
        return ChartStyle.GetColorAt(index, Engine.FillSource.ColorList);
    }

    /// <summary>
    /// Gets the outline color at an index.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    internal override ColorItem CreateOutlineAt(int index)
    {
        return ChartStyle.GetColorAt(index, Engine.OutlineSource.ColorList);
    }

    /// <summary>
    /// Gets a marker.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    internal MarkerStyle GetMarkerStyle(int index)
    {
        int sub = index % _markers.Length;
        return _markers[sub];
    }
}
