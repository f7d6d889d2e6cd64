/*
 * Indexes 0 to 29 have no gaps, with Invalid as -1 below them, so a value v is a real index
 * exactly when 0 <= v <= 29, and (CodeIndex)30 or anything larger names no member.
 */
namespace WelriTec
{
    internal enum CodeIndex : int
    {
        /// <summary>
        /// Invalid lies outside the run that starts at 0, so it never equals a valid index.
        /// </summary>
        Invalid = -1,
        /// <summary>
        /// default(CodeIndex) is Zero and not Invalid, so an unset field reads as index 0.
        /// </summary>
        Zero = 0,
        Code1 = 1,
        Code2 = 2,
        Code3 = 3,
        Code4 = 4,
        Code5 = 5,
        Code6 = 6,
        Code7 = 7,
        Code8 = 8,
        Code9 = 9,
        Code10 = 10,
        Code11 = 11,
        Code12 = 12,
        Code13 = 13,
        Code14 = 14,
        Code15 = 15,
        Code16 = 16,
        Code17 = 17,
        Code18 = 18,
        Code19 = 19,
        Code20 = 20,
        Code21 = 21,
        Code22 = 22,
        Code23 = 23,
        Code24 = 24,
        Code25 = 25,
        Code26 = 26,
        Code27 = 27,
        Code28 = 28,
        Code29 = 29
    }
}
