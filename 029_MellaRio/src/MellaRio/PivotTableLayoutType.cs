/*
 * Layout forms numbered 0 to 2, Compact being the default.
 */
namespace MellaRio
{
    public enum PivotTableLayoutType
    {
        Compact,
        Outline,
        Tabular
    }
}
