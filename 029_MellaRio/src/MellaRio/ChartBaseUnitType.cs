/*
 * Date base units for an axis: Day 0, Month 1, Year 2.
 */
namespace MellaRio
{
    public enum ChartBaseUnitType
    {
        Day,
        Month,
        Year
    }
}
