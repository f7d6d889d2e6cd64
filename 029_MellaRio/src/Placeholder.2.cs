/// <summary>
/// Empty type with no members.
/// </summary>
internal class Placeholder {
}
