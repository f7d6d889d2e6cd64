/// <summary>
/// Three members, 0 to 2. default(BorderStyle6) is Style0.
/// </summary>
internal enum BorderStyle6
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    // reading order: the record's 2-bit field as RecordParser.2 reads it (0 context, 1 left-to-right, 2 right-to-left)
    Context = 0,
    LeftToRight = 1,
    RightToLeft = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Center = 3,
    Circle = 4,
    Double = 5,
    Gradient = 6,
    Justify = 7,
    Medium = 8,
    None = 9,
    Path = 10,
    Rectangle = 11,
    Shape = 12,
    Single = 13,
    Solid = 14,
    Thin = 15,
    Top = 16
}
