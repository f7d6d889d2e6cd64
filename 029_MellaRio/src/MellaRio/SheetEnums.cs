// Written from their callers: the rotation of a text box's text (MS-XLS 2.4.329 TxO rot), the marker of a chart
// series point (MS-XLS 2.4.174 MarkerFormat imk) and the type of a sheet in the workbook reader (MS-XLS 2.4.28
// BoundSheet8 dt, BOF dt).
namespace MellaRio
{
    public enum TextRotationType
    {
        LeftToRight = 0,
        TopToBottom = 1,
        CounterClockwise = 2,
        Clockwise = 3
    }

    public enum ChartMarkerType
    {
        None = 0,
        Square = 1,
        Diamond = 2,
        Triangle = 3,
        X = 4,
        Star = 5,
        DowJones = 6,
        StandardDeviation = 7,
        Circle = 8,
        PlusSign = 9
    }
}

// Values: the code's own (RecordParser4 maps BoundSheet8 dt 0, 1, 2, 6 and any other to 1, 3, 2, 0 and 4; a new
// Worksheet2 is 1, a chart sheet 2).
internal enum BoundSheetType
{
    VbModule = 0,
    Worksheet = 1,
    Chart = 2,
    Macro = 3,
    Other = 4
}
