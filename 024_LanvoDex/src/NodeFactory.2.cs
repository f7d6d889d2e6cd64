internal partial class NodeFactory : NodeFactoryBase
{
    // Methods
    [System.Runtime.CompilerServices.SpecialName]
    public DrawingTarget Template()
    {
        while (1 != 0)
        {
            return template;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Template(DrawingTarget value)
    {
        while (1 != 0)
        {
            template = value;
            return;
        }

    }
    /// <summary>
    /// Each call builds a new ShapeNode with its own new ImageSource2 as the fill, so nodes made
    /// here never share a fill object.
    /// </summary>
    protected override ImageTarget CreateNode()
    {
        while (1 != 0)
        {
            ShapeNode node = new ShapeNode();
            node.Fill(new ImageSource2());
            return node;
        }
    }
}
