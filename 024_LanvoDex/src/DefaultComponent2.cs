/// <summary>
/// Declares no members of its own, inheriting everything from ComponentBase2 unchanged.
/// </summary>
internal class DefaultComponent2 : ComponentBase2
{
}
