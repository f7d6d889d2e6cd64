/*
 * Summary kinds: count, double, Int32 or custom; CountAggregate is zero.
 */
namespace Spire.Windows.Data
{
    public enum SummaryType
    {
        CountAggregate,
        DoubleAggregate,
        Int32Aggregate,
        Custom
    }
}
