/// <summary>
/// Values run 0 to 5 without gaps. default(Alignment9) is Align0.
/// </summary>
internal enum Alignment9
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
    Align3 = 3,
    Align4 = 4,
    Align5 = 5,
    // the callers' numbered names alias the placeholders of the same number
    Alignment0 = Align0,
    Alignment1 = Align1,
    Alignment2 = Align2,
    Alignment3 = Align3,
    Alignment4 = Align4,
    Alignment5 = Align5,
    Value1 = Align1,
    Value2 = Align2,
    Value3 = Align3,
    Value4 = Align4,
    Value5 = Align5,
    // None: the arrowheads are read from the shape properties 464/465 (MS-ODRAW lineStartArrowhead/lineEndArrowhead, MSOLINEEND: 0 no arrowhead)
    None = Align0,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Center = 6,
    Distributed = 7,
    Justify = 8,
    Left = 9,
    Right = 10
}
