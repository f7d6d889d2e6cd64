// Other names under which the callers (cell format, record readers and writers, style builders) reach one edge of
// CellBorders: both return the edge's border from the indexer of CellBorders.cs.
internal partial class CellBorders
{
    internal BorderFormat ysb(BorderEdge edge) => this[edge];

    internal BorderFormat GetBorder(BorderEdge edge) => this[edge];

    internal BorderFormat arvp(BorderEdge edge) => this[edge];

    internal BorderFormat Edge(BorderEdge edge) => this[edge];
}
