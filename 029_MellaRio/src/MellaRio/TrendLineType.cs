// Enum held by no folder: the kind of a chart series trend line (011 adds Linear). Written from its callers:
// the chart reader casts the xlsx trendlineType (XLSXTrendlineType) to it and the writer casts back and writes
// the name, so the two lists share their numbers, in the order of the xlsx names (ECMA-376 ST_TrendlineType);
// the writer adds the order of a Polynomial and the period of a Moving_Average.
namespace MellaRio
{
    public enum TrendLineType
    {
        Exponential = 0,
        Linear = 1,
        Logarithmic = 2,
        Moving_Average = 3,
        Polynomial = 4,
        Power = 5
    }
}
