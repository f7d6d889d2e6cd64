// Written from its callers: the internal icon set kind of conditional formats (ColorLegend.Kind, icon criteria, the .xls CF12
// icon set byte via ValueConverter2.StylesContentType). Values 0-16 in the code's own order (ValueConverter2.StylesContentType ToCode/ParseVerticalAlignment,
// MS-XLS iIconSet); 17-20 follow in the x14 ST_IconSetType order (MS-XLSX), 21 values as CellTokenMapper.ParseErrorCode's name table holds.
// Default is the ECMA-376 default icon set (3TrafficLights1); Custom (icons chosen per stop) has no number in the code or the
// specs: own number, in memory only.
global using Cell5 = global::CellLocation;

internal enum CellLocation
{
    ThreeArrows = 0,
    ThreeArrowsGray = 1,
    ThreeFlags = 2,
    ThreeTrafficLights1 = 3,
    ThreeTrafficLights2 = 4,
    ThreeSigns = 5,
    ThreeSymbols = 6,
    ThreeSymbols2 = 7,
    FourArrows = 8,
    FourArrowsGray = 9,
    FourRedToBlack = 10,
    FourRating = 11,
    FourTrafficLights = 12,
    FiveArrows = 13,
    FiveArrowsGray = 14,
    FiveRating = 15,
    FiveQuarters = 16,
    ThreeStars = 17,
    ThreeTriangles = 18,
    FiveBoxes = 19,
    NoIcons = 20,
    Default = ThreeTrafficLights1,
    Custom = 1000
}
