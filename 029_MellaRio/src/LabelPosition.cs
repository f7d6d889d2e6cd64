/// <summary>
/// Position0 to Position9 run 0 to 9 without gaps; the callers' names after them alias a PositionN
/// or take fresh values from 10 up. default(LabelPosition) is Position0.
/// </summary>
internal enum LabelPosition
{
    Position0 = 0,
    Position1 = 1,
    Position2 = 2,
    Position3 = 3,
    Position4 = 4,
    Position5 = 5,
    Position6 = 6,
    Position7 = 7,
    Position8 = 8,
    Position9 = 9,
    // the callers' numbered names: ValueN = PositionN (Formatter.ToShapeKind)
    Value0 = Position0,
    Value1 = Position1,
    Value2 = Position2,
    Value3 = Position3,
    Value4 = Position4,
    Value5 = Position5,
    Value6 = Position6,
    Value7 = Position7,
    Value8 = Position8,
    // names the code gives no number and no file stores: fresh values after the placeholders
    Above = 10,
    Auto = 11,
    Automatic = 12,
    Below = 13,
    BestFit = 14,
    Bottom = 15,
    Callout = 16,
    Center = 17,
    Custom = 18,
    Default = 19,
    Inside = 20,
    InsideBase = 21,
    InsideEnd = 22,
    Left = 23,
    Manual = 24,
    Outside = 25,
    OutsideEnd = 26,
    Right = 27,
    Top = 28
}
