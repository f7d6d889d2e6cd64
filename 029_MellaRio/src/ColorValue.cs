/// <summary>
/// Seven hint values, 0 through 6, backed by int.
/// </summary>
internal enum ColorValue : int
{
    Hint0 = 0,

    Hint1 = 1,

    Hint2 = 2,

    Hint3 = 3,

    Hint4 = 4,

    Hint5 = 5,

    Hint6 = 6
}
