/*
 * Dash codes 0 to 2 and 6 to 10; 3 to 5 are unnamed, and declaration order skips around.
 */
namespace MellaRio
{
    public enum ShapeDashLineStyleType
    {
        Solid = 0,
        Dotted = 2,
        DottedRound = 1,
        Dashed = 6,
        MediumDashed = 7,
        DashDot = 8,
        MediumDashDot = 9,
        DashDotDot = 10
    }
}
