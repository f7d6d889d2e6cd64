// Written from its callers (XlsChartSerie.ErrorBar, which marks the error bars it sets up with their
// default format): whether the bars were given their defaults by the series' ErrorBar call.
internal partial class ErrorBars
{
    internal bool IsDefaultSet { get; set; }
}
