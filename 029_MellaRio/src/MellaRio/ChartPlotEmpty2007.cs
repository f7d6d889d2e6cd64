/*
 * Lowercase empty-cell plotting names: gap 0, zero 1, span 2.
 */
namespace MellaRio
{
    public enum ChartPlotEmpty2007
    {
        gap,
        zero,
        span
    }
}
