/// <summary>
/// Glyph sink that creates Node2 nodes, each starting with a fresh TransformMatrix as its target;
/// the template is only stored and returned.
/// </summary>
internal class NodeFactory : GlyphSink
{
    private ChartDataModel template;

    public ChartDataModel GetTemplate()
    {
        return template;
    }

    public void SetTemplate(ChartDataModel value)
    {
        template = value;
    }

    protected override ContentNode CreateNode()
    {
        Node2 node = new Node2();
        node.SetTarget(new TransformMatrix());
        return node;
    }

    public NodeFactory()
    {
    }
}
