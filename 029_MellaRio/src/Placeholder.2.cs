/// <summary>
/// Empty type with no members.
/// </summary>
internal partial class Placeholder {
}
