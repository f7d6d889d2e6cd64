/// <summary>
/// Four format types with the values 1, 2, 3 and 7; zero has no name.
/// </summary>
internal enum Format2 : int {
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    Type7 = 7,
}
