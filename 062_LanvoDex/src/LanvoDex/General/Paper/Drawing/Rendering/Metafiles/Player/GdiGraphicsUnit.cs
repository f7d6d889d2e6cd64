/*
 * Units 0–6, with the same numbers as EmfPlusUnitType, so a cast maps each unit to its
 * counterpart.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiGraphicsUnit
    {
        World = 0,
        Display = 1,
        Pixel = 2,
        Point = 3,
        Inch = 4,
        Document = 5,
        Millimetr = 6
    }
}
