// Enum held by no folder: the xlsx data label positions (c:dLblPos val, ECMA-376 ST_DLblPos) under
// DataLabelPositionType's numbers: the chart reader parses a name into it and casts it to DataLabelPositionType,
// the series writer casts back and writes the name (ChartParser.ReadDataLabels, ChartSeriesXmlWriter.9).
internal enum XLSXDataLabelPos
{
    outEnd = 1,
    inEnd = 2,
    ctr = 3,
    inBase = 4,
    t = 5,
    b = 6,
    l = 7,
    r = 8,
    bestFit = 9
}
