/// <summary>
/// Holds up to three vertex links and adds one curve segment built from them to a path figure. The
/// constructor reads at most the first three array entries, replaces null entries with a new
/// AnnotationLink and leaves a vertex null when the array is shorter. Draw resolves each vertex
/// through the context and builds a BezierCommand from a value the context supplies plus the three
/// resolved points. It appends that command to the figure and only then hands the third resolved
/// point back to the context.
/// </summary>
internal class TriangleShape : ElementBase
{
    private AnnotationLink firstVertex;
    private AnnotationLink secondVertex;
    private AnnotationLink thirdVertex;

    internal TriangleShape(AnnotationLink[] vertices)
    {
        if (vertices.Length > 0)
        {
            FirstVertex(vertices[0] != null ? vertices[0] : new AnnotationLink());
        }

        if (vertices.Length > 1)
        {
            SecondVertex(vertices[1] != null ? vertices[1] : new AnnotationLink());
        }

        if (vertices.Length > 2)
        {
            ThirdVertex(vertices[2] != null ? vertices[2] : new AnnotationLink());
        }

    }

    internal AnnotationLink FirstVertex()
    {
        return firstVertex;
    }

    internal void FirstVertex(AnnotationLink value)
    {
        firstVertex = value;
    }

    internal AnnotationLink SecondVertex()
    {
        return secondVertex;
    }

    internal void SecondVertex(AnnotationLink value)
    {
        secondVertex = value;
    }

    internal AnnotationLink ThirdVertex()
    {
        return thirdVertex;
    }

    internal void ThirdVertex(AnnotationLink value)
    {
        thirdVertex = value;
    }

    public void Draw(GraphicsContext context, PathFigure2 figure)
    {
        var first = context.__nef2d127de37b942baad06145(FirstVertex());
        var second = context.__nef2d127de37b942baad06145(SecondVertex());
        var third = context.__nef2d127de37b942baad06145(ThirdVertex());
        var curve = new BezierCommand(context.__nef2d127de37b942baad06145(), first, second, third);
        figure.__n454f63ac30c8322997ef025e(curve);
        context.__nef2d127de37b942baad06145(third);
    }
}
