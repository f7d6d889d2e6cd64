/// <summary>
/// Empty internal class with no members or base type.
/// </summary>
internal class DefaultHolder {
}
