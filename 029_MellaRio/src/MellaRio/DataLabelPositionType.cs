// Enum held by no folder: where a chart data label stands (011 sets Inside). Written from its callers: the
// values are the label position numbers of the files, the BIFF text record's position field (ChartTextRecord
// reads it as a number: 0 default, 1 outside end, 2 inside end, 3 centre, 4 inside base, 5 above, 6 below,
// 7 left, 8 right, 9 best fit, 10 moved by the user) and the xlsx dLblPos names in XLSXDataLabelPos, which the
// chart reader and writer cast to and from; the default is not written.
namespace MellaRio
{
    public enum DataLabelPositionType
    {
        Automatic = 0,
        Outside = 1,
        Inside = 2,
        Center = 3,
        InsideBase = 4,
        Above = 5,
        Below = 6,
        Left = 7,
        Right = 8,
        BestFit = 9,
        Moved = 10
    }
}
