/*
 * Item0 to Item9 take the values 0 to 9.
 */
namespace WelriTec
{
    internal enum Dimension : int
    {
        Item0 = 0,
        Item1 = 1,
        Item2 = 2,
        Item3 = 3,
        Item4 = 4,
        Item5 = 5,
        Item6 = 6,
        Item7 = 7,
        Item8 = 8,
        Item9 = 9,
        /// <summary>
        /// Last equals Item7, not Item9, so Item8 and Item9 lie past it; because two names share 7,
        /// ToString on 7 may give either name.
        /// </summary>
        Last = 7
    }
}
