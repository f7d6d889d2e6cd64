/// <summary>
/// Units 1 through 6 and 32773; zero, the default, is unnamed.
/// </summary>
internal enum UnitKind : int
{
    Unit1 = 1,

    Unit2 = 2,

    Unit5 = 5,

    Unit3 = 3,

    Unit4 = 4,

    Unit6 = 6,

    Unit32773 = 32773
}
