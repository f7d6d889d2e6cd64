internal abstract partial class ContainerBuildingVisitor : ShapeVisitor
{
    private ContainerNode m_currentContainer;
    /// <summary>
    /// A stack of open container nodes, with the newest at the end. Enter pushes a node and Exit
    /// pops one.
    /// </summary>
    private System.Collections.ArrayList m_containers;

    /// <summary>
    /// The walk starts by passing this visitor to the border set, which calls back into Enter,
    /// Process and Exit.
    /// </summary>
    protected void Accept(BorderSet borders)
    {
        ((IAcceptable)borders).Accept(this);
    }
    public override void Enter(BorderSet borders)
    {
        ContainerNode node = new ContainerNode(borders, GetLevel());
        m_containers.Add(node);
        m_currentContainer = node;
    }
    public override void Exit(BorderSet borders)
    {
        // The current node is closed before popping. If an earlier node remains, it becomes
        // current again.
        m_currentContainer.Close(ShouldRecurse());
        int count = m_containers.Count;
        if (count - 1 > 0)
        {
            m_currentContainer = (ContainerNode)m_containers[count - 2];
        }
        m_containers.RemoveAt(count - 1);
    }
    public override void Process(Shape2 shape)
    {
        // Each visited shape is added to the innermost open container together with the child
        // shapes produced by ExpandChildren.
        Shape2[] children = ExpandChildren(shape);
        m_currentContainer.Add(shape, children);
    }
    protected virtual int GetLevel()
    {
        return 1;
    }
    protected virtual bool ShouldRecurse()
    {
        return false;
    }
    protected ContainerBuildingVisitor()
    {
        m_containers = new System.Collections.ArrayList();
    }
}
internal class StrokeExpandingVisitor : ContainerBuildingVisitor
{
    /// <summary>
    /// A new visitor is made for each call, so its container stack always starts empty.
    /// </summary>
    internal static void Run(BorderSet borders)
    {
        StrokeExpandingVisitor visitor = new StrokeExpandingVisitor();
        visitor.Accept(borders);
    }
    /// <summary>
    /// Children are the shapes produced by converting the pen stroke of the given shape.
    /// </summary>
    protected override Shape2[] ExpandChildren(Shape2 shape)
    {
        return PenStrokeConverter.ConvertStroke(shape);
    }
    /// <summary>
    /// Unlike the base defaults, nodes are closed recursively and created at level 2 instead of
    /// level 1.
    /// </summary>
    protected override bool ShouldRecurse()
    {
        return true;
    }
    protected override int GetLevel()
    {
        return 2;
    }
}
