/// <summary>
/// Abstract base with no members; EmptyResource derives from it.
/// </summary>
internal abstract class ResourceBase
{
}
