/// <summary>
/// Empty internal class with no members of its own.
/// </summary>
internal class DefaultContext
{
}
