/// <summary>
/// An internal class with no members, so it carries no state or behavior.
/// </summary>
internal class Placeholder2
{
}
