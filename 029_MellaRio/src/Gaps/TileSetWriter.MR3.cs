// Rest of TileSetWriter (src/TileSetWriter.cs), written from its callers: the names the shape classes (CellStyle9 and
// its writers) give to the shape's client anchor, the Units that GetShapes makes (row/column cells, offsets, mode).
internal partial class TileSetWriter
{
    internal Units GetAnchor()
    {
        return GetShapes();
    }

    internal Units atzc()
    {
        return GetShapes();
    }
}
