/*
 * Supplies a start and an end SpacingMetrics through two methods marked SpecialName.
 */
using System.Runtime.CompilerServices;

namespace WelriTec
{
    internal interface CellFormat2
    {
        [SpecialName]
        SpacingMetrics StartRange();

        [SpecialName]
        SpacingMetrics EndRange();
    }
}
