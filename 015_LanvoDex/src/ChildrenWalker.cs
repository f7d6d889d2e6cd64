/// <summary>
/// Applies the given matrix to the page as its Transform and translates the page by the matrix's
/// M31 and M32 components. If the context is also an IEmitter, each stored element is passed to the
/// emitter overload for its type. A LineSegment4 calls the parameterless overload, and elements of
/// other types are skipped.
/// </summary>
internal class ChildrenWalker : ContentWriterBase
{
    public ChildrenWalker(RenderContext2 context)
        : base(context)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(AffineMatrix matrix, GlyphPage page, RenderContext2 context)
    {
        page.Transform = matrix;
        page.Translate(matrix.M31, matrix.M32);

        var emitter = context as IEmitter;

        // A context that is not an IEmitter ends the walk here, after the transform has already
        // been applied.
        if (emitter == null)
            return;

        foreach (EntryItem entry in (page.GetElements().Store))
        {
            switch (entry)
            {
                case Point2D point:
                    emitter.__n5feceb66ffc86f38d952786c(point);
                    break;
                case Vector2 vector:
                    emitter.__n5feceb66ffc86f38d952786c(vector);
                    break;
                case TrianglePoints triangle:
                    emitter.__n5feceb66ffc86f38d952786c(triangle);
                    break;
                case LineSegment4 _:
                    emitter.__n5feceb66ffc86f38d952786c();
                    break;
            }
        }
    }
}
