/// <summary>
/// Nine part kinds with consecutive int values 0 through 8.
/// </summary>
internal enum PartKind : int
{
    Part0 = 0,

    Part1 = 1,

    Part2 = 2,

    Part3 = 3,

    Part4 = 4,

    Part5 = 5,

    Part6 = 6,

    Part7 = 7,

    Part8 = 8
}
