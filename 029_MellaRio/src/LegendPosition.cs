/// <summary>
/// The members are declared out of order. Only 0, 1, 2, 5, 8 and 9 are named, so other ints stay
/// unnamed.
/// </summary>
internal enum LegendPosition : int
{
    Position1 = 1,
    Position0 = 0,
    Position2 = 2,
    Position5 = 5,
    Position8 = 8,
    Position9 = 9,
    // display units, on the codes SpreadsheetRecordReader.ReadRecord reads (1 hundreds, 2 thousands, 5 millions, 8 billions, 9 trillions; 0 none)
    // and the powers Formatter.ToStatusCode gives the numbered names (Value1 -2, Value2 -3, Value5 -6, Value8 -9, Value9 -12; 3, 4, 6, 7 the steps between)
    None = Position0,
    Hundreds = Position1,
    Thousands = Position2,
    Millions = Position5,
    Billions = Position8,
    Trillions = Position9,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Value8 = 8,
    Value9 = 9
}
