/// <summary>
/// Eleven categories numbered 0 to 10; Default equals Category1, value 1, not zero.
/// </summary>
internal enum Category : int {
    Category0 = 0,
    Category1 = 1,
    Category2 = 2,
    Category3 = 3,
    Category4 = 4,
    Category5 = 5,
    Category6 = 6,
    Category7 = 7,
    Category8 = 8,
    Category9 = 9,
    Category10 = 10,
    Default = 1,
}
