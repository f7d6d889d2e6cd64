/// <summary>
/// Declares an internal class Marker that has no members of its own.
/// </summary>
internal class Marker {
}
