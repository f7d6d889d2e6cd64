/*
 * Lists the units a Measurement can hold and convert between.
 */
namespace WelriTec
{
    public enum UnitGraphics
    {
        Point,
        Inch,
        Millimeter,
        Centimeter,
        Presentation
    }
}
