/// <summary>
/// Declares an empty class with no fields, members or behaviour.
/// </summary>
internal class Placeholder2 {
}
