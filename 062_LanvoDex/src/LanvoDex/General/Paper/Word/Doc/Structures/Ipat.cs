/*
 * Assigns a numeric code to each fill pattern: 0 through 25, then 35 through 61, plus ipatNil.
 */
namespace LanvoDex.General.Paper.Word.Doc.Structures
{
    /// <summary>
    /// Fill patterns
    /// </summary>
    internal enum Ipat
    {
        /// <summary>
        /// From ipatAuto at 0, each member is one more than the previous, up to ipatDiagCross at
        /// 25.
        /// </summary>
        ipatAuto = 0,
        ipatSolid = 1,
        ipatPct5 = 2,
        ipatPct10 = 3,
        ipatPct20 = 4,
        ipatPct25 = 5,
        ipatPct30 = 6,
        ipatPct40 = 7,
        ipatPct50 = 8,
        ipatPct60 = 9,
        ipatPct70 = 10,
        ipatPct75 = 11,
        ipatPct80 = 12,
        ipatPct90 = 13,
        ipatDkHorizontal = 14,
        ipatDkVertical = 15,
        ipatDkForeDiag = 16,
        ipatDkBackDiag = 17,
        ipatDkCross = 18,
        ipatDkDiagCross = 19,
        ipatHorizontal = 20,
        ipatVertical = 21,
        ipatForeDiag = 22,
        ipatBackDiag = 23,
        ipatCross = 24,
        ipatDiagCross = 25,
        /// <summary>
        /// The codes jump from 25 to 35, so 26 through 34 have no name; casting one of them gives
        /// an unnamed enum value. From 35 on, each code is again one more than the previous, up to
        /// 61.
        /// </summary>
        ipatPctNew2 = 35,
        ipatPctNew7 = 36,
        ipatPctNew12 = 37,
        ipatPctNew15 = 38,
        ipatPctNew17 = 39,
        ipatPctNew22 = 40,
        ipatPctNew27 = 41,
        ipatPctNew32 = 42,
        ipatPctNew35 = 43,
        ipatPctNew37 = 44,
        ipatPctNew42 = 45,
        ipatPctNew45 = 46,
        ipatPctNew47 = 47,
        ipatPctNew52 = 48,
        ipatPctNew55 = 49,
        ipatPctNew57 = 50,
        ipatPctNew62 = 51,
        ipatPctNew65 = 52,
        ipatPctNew67 = 53,
        ipatPctNew72 = 54,
        ipatPctNew77 = 55,
        ipatPctNew82 = 56,
        ipatPctNew85 = 57,
        ipatPctNew87 = 58,
        ipatPctNew92 = 59,
        ipatPctNew95 = 60,
        ipatPctNew97 = 61,
        /// <summary>
        /// 0xFFFF is 65535, the largest unsigned 16-bit value and far outside the other codes.
        /// </summary>
        ipatNil = 0xFFFF
    }
}
