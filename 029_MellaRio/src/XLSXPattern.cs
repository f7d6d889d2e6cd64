// Enum held by no folder: the pattern names of an xlsx fill (patternFill patternType, ECMA-376 ST_PatternType)
// in the order of their numbers, which are ExcelPatternType's: the styles reader parses a name into it and
// casts it to ExcelPatternType, the styles writer casts back and writes the name (WorksheetXmlReader.ParseColorList,
// XlsWorkbook.Formatting).
internal enum XLSXPattern
{
    none = 0,
    solid = 1,
    mediumGray = 2,
    darkGray = 3,
    lightGray = 4,
    darkHorizontal = 5,
    darkVertical = 6,
    darkDown = 7,
    darkUp = 8,
    darkGrid = 9,
    darkTrellis = 10,
    lightHorizontal = 11,
    lightVertical = 12,
    lightDown = 13,
    lightUp = 14,
    lightGrid = 15,
    lightTrellis = 16,
    gray125 = 17,
    gray0625 = 18
}
