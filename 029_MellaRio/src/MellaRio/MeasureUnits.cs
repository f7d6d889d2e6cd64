/*
 * Measurement units with implicit values 0 to 7, Display first and default.
 */
namespace MellaRio
{
    public enum MeasureUnits
    {
        Display,
        Document,
        Inch,
        Millimeter,
        Centimeter,
        Pixel,
        Point,
        EMU
    }
}
