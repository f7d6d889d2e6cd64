/*
 * Grouping direction, ByRows at 0 and ByColumns at 1.
 */
namespace MellaRio
{
    public enum GroupByType
    {
        ByRows,
        ByColumns
    }
}
