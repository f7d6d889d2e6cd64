/// <summary>
/// Single member Default with the value 4; zero has no name here.
/// </summary>
internal enum Marker : int {
    Default = 4,
}
