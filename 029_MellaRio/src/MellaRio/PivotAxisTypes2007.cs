/*
 * Single-bit axis codes without FlagsAttribute, so a combination like 3 prints as a bare number.
 */
namespace MellaRio
{
    public enum PivotAxisTypes2007
    {
        axisRow = 1,
        axisCol = 2,
        axisPage = 4,
        axisValues = 8
    }
}
