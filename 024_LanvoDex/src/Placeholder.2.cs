/// <summary>
/// An internal class with no members, so it holds no state and adds no behavior.
/// </summary>
internal class Placeholder
{
}
