// Written from its callers: the sign class of a sparkline's values, SortHelpers.ClassifyRecords' result
// ((CalcMode3)-1 mixed signs, 1 none negative, 0 all negative). The three renderers name the classes differently; which name is
// which follows their bodies: the zero axis is drawn only for the mixed class (ChartRenderer3:218 Mixed, TrendChartRenderer:273
// Decreasing), and the class whose bars start at the smallest value and are drawn flipped upwards is "none negative"
// (ChartRenderer3 Negative, TrendChartRenderer Inverted, BarChartRenderer2 Bottom, flipped together with the mixed class as in ChartRenderer3).
internal enum CalcMode3
{
    Mixed = -1,
    Decreasing = -1,
    Undefined = -1,
    Positive = 0,
    Increasing = 0,
    Top = 0,
    Negative = 1,
    Inverted = 1,
    Bottom = 1
}
