// Code list held by no folder: cell fill patterns, in the order of the file format's pattern types
// (none, solid, mediumGray, darkGray, lightGray, dark..., light..., gray125, gray0625); (FillPattern4)1 = Solid.
internal enum FillPattern4
{
    None = 0,
    Solid = 1,
    MediumGray = 2,
    DarkGray = 3,
    LightGray = 4,
    DarkHorizontal = 5,
    DarkVertical = 6,
    DarkDown = 7,
    DarkUp = 8,
    DarkGrid = 9,
    DarkTrellis = 10,
    LightHorizontal = 11,
    LightVertical = 12,
    LightDown = 13,
    LightUp = 14,
    LightGrid = 15,
    LightTrellis = 16,
    Gray125 = 17,
    Gray0625 = 18
}
