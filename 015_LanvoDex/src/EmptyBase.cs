/// <summary>
/// Declares an internal class with no members or behavior of its own.
/// </summary>
internal class EmptyBase {
}
