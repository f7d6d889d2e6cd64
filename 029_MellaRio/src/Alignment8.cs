/// <summary>
/// Align0 to Align14 run 0 to 14 without gaps; the callers' names after them alias an AlignN or take
/// fresh values from 15 up. default(Alignment8) is Align0.
/// </summary>
internal enum Alignment8
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
    Align3 = 3,
    Align4 = 4,
    Align5 = 5,
    Align6 = 6,
    Align7 = 7,
    Align8 = 8,
    Align9 = 9,
    Align10 = 10,
    Align11 = 11,
    Align12 = 12,
    Align13 = 13,
    Align14 = 14,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Align0,
    Value1 = Align1,
    Value2 = Align2,
    Value3 = Align3,
    Value4 = Align4,
    Value5 = Align5,
    Value6 = Align6,
    Value7 = Align7,
    Value8 = Align8,
    Value9 = Align9,
    Value10 = Align10,
    Value11 = Align11,
    Value12 = Align12,
    Value13 = Align13,
    Value14 = Align14,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    BottomLeft = 15,
    Center = 16,
    CenterAcross = 17,
    Distributed = 18,
    Fill = 19,
    General = 20,
    Justify = 21,
    Left = 22,
    None = 23,
    Right = 24,
    Stretch = 25
}
