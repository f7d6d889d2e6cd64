/// <summary>
/// Walks an element tree as a shape visitor. CreateFrom starts the walk, and for each shape
/// BuildPropertyArray returns the line-end paths that LineEndDrawer builds from the shape and its
/// line ending.
/// </summary>
internal class OptionsSerializer : ShapeVisitor {
    internal static void CreateFrom(ElementNode node)
    {
        OptionsSerializer serializer = new OptionsSerializer();
        serializer.AcceptVisitor(node);
    }
    protected override Shape2[] BuildPropertyArray(Shape2 shape)
    {
        Shape2 target = shape;
        LineEndingSpec lineEnding;
        // A shape with no line format passes a null line ending on to the drawer.
        if (shape.GetLineFormat() == null)
        {
            lineEnding = null;
        }
        else
        {
            lineEnding = shape.GetLineFormat().GetLineEnding();
        }
        return LineEndDrawer.CreateLineEndPaths(target, lineEnding);
    }
    public OptionsSerializer() {
    }
}
