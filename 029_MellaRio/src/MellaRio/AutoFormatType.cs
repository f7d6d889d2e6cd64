/*
 * Lists automatic table format styles first, then font, grid and interior member names that carry
 * explicit numbers starting at 17, so the two groups never share a value.
 */
namespace MellaRio
{
    public enum AutoFormatType
    {
        Simple,
        Classic1,
        Classic_2,
        Classic_3,
        Accounting1,
        Accounting2,
        Accounting3,
        Accounting4,
        Colorful1,
        Colorful2,
        Colorful3,
        List1,
        List2,
        List3,
        Effect3D1,
        Effect3D2,
        /// <summary>
        /// None takes 16 by implicit numbering, because Simple starts at 0 and each later member
        /// adds one.
        /// </summary>
        None,
        // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
        FontBackground = 17,
        FontBold = 18,
        FontColor = 19,
        FontDiacritic = 20,
        FontFullSize = 21,
        FontItalic = 22,
        FontName = 23,
        FontShading = 24,
        FontSize = 25,
        GridAround = 26,
        GridBottom = 27,
        GridDiagNegative = 28,
        GridDiagPositive = 29,
        GridHorizontal = 30,
        GridInside = 31,
        GridLeft = 32,
        GridRight = 33,
        GridTop = 34,
        GridVertical = 35,
        Interior = 36
    }
}
