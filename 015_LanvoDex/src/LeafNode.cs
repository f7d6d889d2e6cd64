/// <summary>
/// Derives from DerivedNode without adding any members of its own.
/// </summary>
internal class LeafNode : DerivedNode
{
}
