/*
 * Ten color spaces numbered 0 to 9 with no gaps, in which Custom1 to Custom3 take the last three
 * values, 7 to 9.
 */
namespace WelriTec
{
    internal enum ColorSpaceKind : int
    {
        Rgb = 0,
        Cmyk = 1,
        Gray = 2,
        Indexed = 3,
        Lab = 4,
        Hsl = 5,
        Hsv = 6,
        Custom1 = 7,
        Custom2 = 8,
        Custom3 = 9
    }
}
