/*
 * Top-N ranges: All 0, Column 1, None 2, Row 3.
 */
namespace MellaRio
{
    public enum ConditionalTopNType
    {
        All,
        Column,
        None,
        Row
    }
}
