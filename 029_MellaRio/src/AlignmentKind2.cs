internal enum AlignmentKind2 : int
{
    Fit0 = 0,

    Fit1 = 1,

    Fit4 = 4,

    Fit7 = 7,

    Fit3 = 3,

    Fit2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bottom = 8,
    Center = 9,
    Custom = 10,
    Distributed = 11,
    Justify = 12,
    None = 13,
    Normal = 14,
    Top = 15
}
