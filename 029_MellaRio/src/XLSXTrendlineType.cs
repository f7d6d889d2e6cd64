// Enum held by no folder: the xlsx trend line kinds (c:trendlineType val, ECMA-376 ST_TrendlineType) under
// TrendLineType's numbers (ChartParser.ResolveErrorBarInclude reads the name and casts, the series writer casts back and writes it).
internal enum XLSXTrendlineType
{
    exp = 0,
    linear = 1,
    log = 2,
    movingAvg = 3,
    poly = 4,
    power = 5
}
