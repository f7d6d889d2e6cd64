/*
 * Typed view over a CellCollection that the base DocumentSubsetCollection limits to
 * StructureDocumentTagRow objects. The indexer casts what GetByIndex returns, and Contains and
 * IndexOf delegate to the base lookups.
 */
using WelriTec.Collections;
using WelriTec.Documents;

internal class StructureTagRows : DocumentSubsetCollection
{
    public StructureDocumentTagRow this[int index]
    {
        get
        {
            return (StructureDocumentTagRow)GetByIndex(index);
        }
    }
    public StructureTagRows(CellCollection cells) : base(cells, DocumentObjectType.StructureDocumentTagRow)
    {
    }
    public bool Contains(StructureDocumentTagRow row)
    {
        return InnerContains(row);
    }
    public int IndexOf(StructureDocumentTagRow row)
    {
        return InnerIndexOf(row);
    }
}
