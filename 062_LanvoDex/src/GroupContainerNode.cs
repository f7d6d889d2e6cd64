/// <summary>
/// Container node that builds each group as a fresh DocumentNode whose parent is set to a new
/// TransformMatrix.
/// </summary>
internal class GroupContainerNode : ContainerNode
{
    protected override ContentGroup CreateGroup()
    {
        DocumentNode documentNode = new DocumentNode();
        documentNode.SetParent(new TransformMatrix());
        return documentNode;
    }
}
