/*
 * Scatter styles coded 26 to 30 in declared order; 0 is unnamed.
 */
namespace MellaRio
{
    public enum ScatterStyle2007
    {
        marker = 26,
        smoothMarker = 27,
        smooth = 28,
        lineMarker = 29,
        line = 30
    }
}
