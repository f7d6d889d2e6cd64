/// <summary>
/// Declares no members of its own, so all behavior comes from ComponentBase.
/// </summary>
internal class DefaultComponent : ComponentBase
{
}
