// Enum held by no folder: the shading style of a two-colour gradient fill (FillStyle.CurrentColorMode, the gradient
// writers and readers), written from its callers with the public gradient style values of the Office format
// (1 horizontal, 2 vertical, 3 diagonal up, 4 diagonal down, 5 from corner, 7 from centre). The names other senses
// use (the Linestyle_ names of SheetShape.Effect, Unknown, the fill types) follow with fresh values (session 23 MR84).
internal enum ColorMode2
{
    Horizontal = 1,
    Vertical = 2,
    DiagonalUp = 3,
    DiagonalDown = 4,
    FromCorner = 5,
    FromCenter = 7,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Automatic = 8,
    Gradient = 9,
    Linestyle_Dash = 10,
    Linestyle_DashDot = 11,
    Linestyle_DashDotDot = 12,
    Linestyle_Dot = 13,
    Linestyle_SlantDashDot = 14,
    Linestyle_Solid = 15,
    Max = 16,
    Pattern = 17,
    Picture = 18,
    Solid = 19,
    Texture = 20,
    Unknown = 21
}
