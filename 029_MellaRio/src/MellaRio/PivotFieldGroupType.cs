/*
 * Grouping units numbered 0 to 8; Days is the default and None is last at 8.
 */
namespace MellaRio
{
    public enum PivotFieldGroupType
    {
        Days,
        Hours,
        Minutes,
        Months,
        Quarters,
        Range,
        Seconds,
        Years,
        None
    }
}
