internal enum FillPattern2 : int
{
    Pattern0 = 0,

    Pattern1 = 1,

    Pattern2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Double = 3,
    FitToSlide = 4,
    Gradient = 5,
    Pattern = 6,
    Picture = 7,
    Solid = 8,
    Texture = 9,
    ThickThin = 10,
    ThinThick = 11,
    Triple = 12
}
