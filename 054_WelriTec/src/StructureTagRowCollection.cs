/*
 * Typed view over a cell collection for StructureDocumentTagRow objects, built by handing the
 * cells and that object type to the base; GetRow, Contains and IndexOf forward to base members.
 */
using WelriTec.Documents;
using WelriTec.Collections;

[System.Reflection.DefaultMember("Item")]
internal class StructureTagRowCollection : DocumentSubsetCollection
{
    [System.Runtime.CompilerServices.SpecialName]
    public StructureDocumentTagRow GetRow(int index)
    {
        // The cast throws InvalidCastException if the entry at index is of another type.
        return (StructureDocumentTagRow)GetByIndex(index);
    }

    public StructureTagRowCollection(CellCollection cells)
        : base(cells, DocumentObjectType.StructureDocumentTagRow)
    {
    }

    public bool Contains(StructureDocumentTagRow item)
    {
        return ᜅ(item);
    }

    public int IndexOf(StructureDocumentTagRow item)
    {
        return ᜆ(item);
    }
}
