/// <summary>
/// Creates its container node as a SceneNode that accepts a new LineStyle first.
/// </summary>
internal class LineStage : StageBase
{
    protected override ContainerNode CreateNode()
    {
        SceneNode node = new SceneNode();
        node.Accept(new LineStyle());
        return node;
    }

    public LineStage()
    { }
}
