using System.Drawing;

class GraphicNode : ContainerNode
{
    private RectangleF bounds;

    /// <summary>
    /// Gets or sets the bounds. Default value is an empty rectangle.
    /// </summary>
    internal RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:GraphicNode"/> class.
    /// </summary>
    /// <param name="pr">The parent node.</param>
    internal GraphicNode(ParentNode pr)
        : base(pr)
    {
        bounds = RectangleF.Empty;
    }

    internal override void Accept(NodeVisitor w)
    {
        w.Enter(GetNodeId(), Bounds);
        foreach (ContainerNode a in this)
        {
            a.Accept(w);
        }
        w.Leave();
    }
}
