/*
 * Pattern names whose numbers match GradientPatternType member for member, so an integer cast
 * between the two keeps the pattern; the 48 members cover 1 to 48 once each.
 */
namespace MellaRio
{
    public enum GradientPattern2007
    {
        pct5 = 1,
        pct10 = 2,
        pct20 = 3,
        pct25 = 4,
        pct30 = 5,
        pct40 = 6,
        pct50 = 7,
        pct60 = 8,
        pct70 = 9,
        pct75 = 10,
        pct80 = 11,
        pct90 = 12,
        /// <summary>
        /// Declaration order is not value order: 15 is declared before 13, while Enum.GetValues
        /// returns the members sorted by value.
        /// </summary>
        dkDnDiag = 15,
        dkHorz = 13,
        dkUpDiag = 16,
        dkVert = 14,
        dashDnDiag = 28,
        dashHorz = 32,
        dashUpDiag = 27,
        dashVert = 31,
        diagBrick = 40,
        divot = 46,
        dotDmnd = 24,
        dotGrid = 45,
        horzBrick = 35,
        lgCheck = 36,
        lgConfetti = 33,
        lgGrid = 34,
        ltDnDiag = 21,
        ltHorz = 19,
        ltUpDiag = 22,
        ltVert = 20,
        narHorz = 30,
        narVert = 29,
        openDmnd = 41,
        plaid = 42,
        shingle = 47,
        smCheck = 17,
        smConfetti = 37,
        smGrid = 23,
        solidDmnd = 39,
        sphere = 43,
        trellis = 18,
        wave = 48,
        weave = 44,
        wdDnDiag = 25,
        wdUpDiag = 26,
        zigZag = 38
    }
} 
