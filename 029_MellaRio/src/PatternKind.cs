/// <summary>
/// This enum has ten contiguous codes, 0 to 9.
/// </summary>
internal enum PatternKind : int
{
    Pattern0 = 0,
    Pattern1 = 1,
    Pattern2 = 2,
    Pattern3 = 3,
    Pattern4 = 4,
    Pattern5 = 5,
    Pattern6 = 6,
    Pattern7 = 7,
    Pattern8 = 8,
    Pattern9 = 9,
    // the text alignment names the renderers pass (TextMeasure/RotatedTextHelper.ToStringAlignment read them), on the
    // codes of the cell alignment ItemKind (Formatter.ToWeightKind passes ItemKind's codes on unchanged; the code's own
    // casts give (PatternKind)1 for centred text). Value0..9 are the codes as ToWeightKind names them.
    Bottom = Pattern0,
    Center = Pattern1,
    Distributed = Pattern3,
    General = Pattern5,
    Left = Pattern7,
    Right = Pattern8,
    Top = Pattern9,
    Near = Left,
    Far = Right,
    Middle = Center,
    Centered = Center,
    Value0 = Pattern0,
    Value1 = Pattern1,
    Value2 = Pattern2,
    Value3 = Pattern3,
    Value4 = Pattern4,
    Value5 = Pattern5,
    Value6 = Pattern6,
    Value7 = Pattern7,
    Value8 = Pattern8,
    Value9 = Pattern9,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Solid = 10,
    TopLeft = 11
}
