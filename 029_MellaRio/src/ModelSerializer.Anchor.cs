// Other names under which the drawing objects (DrawingObject parts, shape collection and writers) call the anchor of
// a ModelSerializer: each returns the RowFormat of ModelSerializer.cs's Table() (kind, cell indexes, offsets, spans);
// and the names of its property tables and shape record.
internal partial class ModelSerializer
{
    internal RowFormat Anchor() => Table();

    internal RowFormat aubk() => Table();

    internal RowFormat GetRowFormat() => Table();

    // The shape's main property table (the OPT record, F00B), its second one (F122) and its shape record, under the
    // names the record readers and shape classes use.
    internal PropertySet2 aubf() => Primary();

    internal PropertySet2 Properties() => Primary();

    internal PropertySet2 GetPropertyTable() => Primary();

    internal PropertySet2 aubi() => Secondary();

    internal BorderFormat2 aubl() => Buffer();

    internal BorderFormat2 GetFormat() => Buffer();
}
