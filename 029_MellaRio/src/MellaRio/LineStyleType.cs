// Enum held by no folder: the line style of a cell border, as the format records store it (four-bit codes of the
// BIFF8 cell format); the callers read it from and write it to those bits.
namespace MellaRio
{
    public enum LineStyleType
    {
        None = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        Double = 6,
        Hair = 7,
        MediumDashed = 8,
        DashDot = 9,
        MediumDashDot = 10,
        DashDotDot = 11,
        MediumDashDotDot = 12,
        SlantedDashDot = 13
    }
}
