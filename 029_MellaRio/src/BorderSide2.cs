/// <summary>
/// The members are declared out of order, but the value of each is explicit. Enum.GetValues still
/// returns them sorted by value, and 5 is absent.
/// </summary>
internal enum BorderSide2 : int
{
    Side6 = 6,
    Side1 = 1,
    Side3 = 3,
    Side4 = 4,
    Side2 = 2,
    Side8 = 8,
    Side7 = 7,
    Side0 = 0
}
