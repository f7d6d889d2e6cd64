/// <summary>
/// Declares no members, so an instance carries no state or behavior.
/// </summary>
internal class EmptyContainer
{
}
