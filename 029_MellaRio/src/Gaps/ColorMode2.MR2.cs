// Enum held by no folder: the shading style of a two-colour gradient fill (FillStyle.CurrentColorMode, the gradient
// writers and readers), written from its callers with the public gradient style values of the Office format
// (1 horizontal, 2 vertical, 3 diagonal up, 4 diagonal down, 5 from corner, 7 from centre). Names only other senses
// use (the Linestyle_ names of SheetShape.Effect, Unknown, Linear, the fill types) are not written here.
internal enum ColorMode2
{
    Horizontal = 1,
    Vertical = 2,
    DiagonalUp = 3,
    DiagonalDown = 4,
    FromCorner = 5,
    FromCenter = 7,
}
