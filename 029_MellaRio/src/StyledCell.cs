/// <summary>
/// Builds a series-kind DrawingObject over the given shapes and holds a SheetContext that both
/// accessors return. MergeFrom copies the base state and then that context, using the same options
/// for each.
/// </summary>
internal class StyledCell : DrawingObject
{
    private SheetContext context;

    new internal SheetContext Style25()
    {
        return context;
    }

    new public SheetContext StyleValue()
    {
        return context;
    }
    internal StyledCell(ShapeCollection shapes, SheetContext context)
        : base(shapes, ShapeKind.series, shapes)
    {
        this.context = context;
    }

    internal void MergeFrom(StyledCell source, PropertyBag options)
    {
        CopyFrom(source, options);
        context.CopyFrom(source.context, options);
    }
}
