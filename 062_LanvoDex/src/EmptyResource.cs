/// <summary>
/// A concrete ResourceBase with no members of its own.
/// </summary>
internal class EmptyResource : ResourceBase
{
}
