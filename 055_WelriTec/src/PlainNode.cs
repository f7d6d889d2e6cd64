/// <summary>
/// Declares a node type that adds no members to its base class.
/// </summary>
internal class PlainNode : __ne67d7194e90acf5c9121bfaf
{
}
