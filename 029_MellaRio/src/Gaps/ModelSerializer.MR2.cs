// Other names under which the drawing objects (DrawingObject parts, shape collection and writers) call the anchor of
// a ModelSerializer: each returns the RowFormat of ModelSerializer.cs's Table() (kind, cell indexes, offsets, spans).
internal partial class ModelSerializer
{
    internal RowFormat Anchor() => Table();

    internal RowFormat aubk() => Table();

    internal RowFormat GetRowFormat() => Table();
}
