/*
 * Legend codes 0 to 4 matching LegendPositionType by cast, b to Bottom through l to Left.
 */
namespace MellaRio
{
    public enum LegendPosition2007
    {
        b,
        tr,
        t,
        r,
        l
    }
}
