internal partial class ScatterSeriesRenderer : ChartRendererBase
{
    public ScatterSeriesRenderer(ChartSeries A_0) : base(A_0)
    {
        // The cast through object throws InvalidCastException unless the series is a
        // ScatterSeries, so only scatter series can be rendered here.
        series = (ScatterSeries)(object)A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool ShowsLine()
    {
        // Marker and None suppress the line, and every other style, such as Smooth, LineMarker or
        // SmoothMarker, draws one.
        switch (series.GetScatterStyle())
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Marker:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.None:
                {
                    return (false);
                }
            default:
                {
                    return (true);
                }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool ShowsMarkers()
    {
        // Markers appear only for LineMarker, Marker and SmoothMarker.
        switch (series.GetScatterStyle())
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.LineMarker:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Marker:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.SmoothMarker:
                {
                    return (true);
                }
        }
        return (false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool IsSmooth()
    {
        // Only Smooth and SmoothMarker request a smoothed line.
        switch (series.GetScatterStyle())
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Smooth:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.SmoothMarker:
                {
                    return (true);
                }
        }
        return (false);
    }

    internal override void Render(ChartContext A_0, RenderOptions A_1)
    {
        DataPoint b;
        System.Drawing.PointF[] c;
        ChartLabel[] d;
        System.Collections.IEnumerable e = series.GetDataPoints();
        System.Collections.IEnumerator f = e.GetEnumerator();
        // For each data point, the helper is prepared again and the point's marker positions are
        // fetched. The line and then the markers are drawn according to the style, and labels are
        // created and added last.
        while (f.MoveNext())
        {
            b = (DataPoint)f.Current;
            GetRenderHelper().Prepare(A_0, A_1);
            c = A_0.GetMarkerPoints(b);
            // For example, SmoothMarker draws a smoothed line and markers, Marker draws markers
            // only, and None draws neither but still adds the point's labels.
            if (ShowsLine())
            {
                ScatterDrawer.DrawLine(c, A_1, b, false, IsSmooth());
            }
            if (ShowsMarkers())
            {
                ScatterDrawer.DrawMarkers(c, A_1, b);
            }
            d = ChartLabel.Create(b, (ChartSeries)series, A_1, c);
            this.AddLabels(d);
        }
    }

    protected override void RenderPath(ChartPath A_0, RenderOptions A_1)
    {
        // Both path overrides pass the marker flag, not the line or smooth flag, on to
        // ScatterDrawer.
        ScatterDrawer.DrawLine((ChartSeries)series, ShowsMarkers(), A_0, A_1);
    }

    protected override void QuariRialine(ChartPath A_0, RenderOptions A_1)
    {
        ScatterDrawer.DrawMarkers((ChartSeries)series, ShowsMarkers(), A_0, A_1);
    }
}
