// Enum held by no folder: the fill pattern of a cell format. Written from its callers: the values are the
// file's pattern numbers (BIFF fill pattern, the order of the xlsx pattern names: XLSXPattern, which the xlsx
// reader and writer cast to and from), as the sheet renderer maps them one by one to hatch styles in that
// order (SheetImageRenderer: 2 medium gray = Percent50 ... 18 gray0625 = Percent05). Gradient is a gradient
// fill, which has no pattern number in the files.
namespace MellaRio
{
    public enum ExcelPatternType
    {
        None = 0,
        Solid = 1,
        Percent50 = 2,
        Percent70 = 3,
        Percent25 = 4,
        DarkHorizontal = 5,
        DarkVertical = 6,
        DarkDownwardDiagonal = 7,
        DarkUpwardDiagonal = 8,
        ForwardDiagonal = 9,
        Percent75 = 10,
        Horizontal = 11,
        Vertical = 12,
        LightDownwardDiagonal = 13,
        LightUpwardDiagonal = 14,
        Angle = 15,
        Percent60 = 16,
        Percent10 = 17,
        Percent05 = 18,
        Gradient = 19
    }
}
