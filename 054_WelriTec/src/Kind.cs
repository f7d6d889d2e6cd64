/// <summary>
/// Ten kinds numbered in order from 0 to 9; Kind0 is zero.
/// </summary>
internal enum Kind : int {
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
}
