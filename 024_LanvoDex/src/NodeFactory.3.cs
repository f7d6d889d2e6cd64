internal partial class NodeFactory : NodeFactoryBase {
    [System.Runtime.CompilerServices.SpecialName]
    public NodeOptions GetOptions()
    {
        return afsh;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetOptions(NodeOptions options)
    {
        afsh = options;
    }
    /// <summary>
    /// Each node built here is a DataLabel whose target starts as a new LabelPosition, so the node
    /// never begins with a null target; the options stored in afsh are not used when the node is
    /// built.
    /// </summary>
    protected override NodeBase CreateNode()
    {
        DataLabel result = new DataLabel();
        result.SetTarget(new LabelPosition());
        return result;
    }
    public NodeFactory()
    {
    }
}
