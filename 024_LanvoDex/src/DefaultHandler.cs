/// <summary>
/// Declares no members, so all of its behavior comes from Node2.
/// </summary>
internal class DefaultHandler : Node2
{
}
