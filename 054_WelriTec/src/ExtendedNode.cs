/// <summary>
/// Subclass of BaseNode that adds no members beyond a parameterless constructor.
/// </summary>
internal class ExtendedNode : BaseNode
{
    public ExtendedNode()
    {
    }
}
