/// <summary>
/// Factory creating node factory instances.
/// </summary>
internal class NodeFactory : NodeFactoryBase
{
    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public override TransformFactory CreateNode()
    {
        return new NodeFactory();
    }
}
