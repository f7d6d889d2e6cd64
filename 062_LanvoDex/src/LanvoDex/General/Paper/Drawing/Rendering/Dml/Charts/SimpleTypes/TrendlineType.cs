namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
    /// <summary>
    /// The kind of a chart trendline (c:trendlineType; held by no folder, written from its callers). The numbers are
    /// the ones 024 EnumParsers.ParseTrendlineType maps the schema names to ("exp" 0, "linear" 1, "log" 2,
    /// "movingAvg" 3, "poly" 4, "power" 5); 015 TrendlineFormat keeps it, 024 TrendlineRenderer.2 and 015
    /// ChartEnumParser switch on it.
    /// </summary>
    internal enum TrendlineType
    {
        Exponential = 0,
        Linear = 1,
        Logarithmic = 2,
        MovingAverage = 3,
        Polynomial = 4,
        Power = 5
    }
}
