/// <summary>
/// Abstract base with only a protected constructor, so only subclasses can be created.
/// </summary>
internal abstract class ElementBase
{
    protected ElementBase()
    {
    }
}
