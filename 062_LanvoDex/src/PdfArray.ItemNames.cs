// The names under which the readers and renderers of the other renderings take the items of a
// PdfArray (all of them the item at an index) and its item count.
internal partial class PdfArray
{
    internal PdfObject GetItemAt(int index)
    {
        return this[index];
    }

    internal PdfObject GetElement(int index)
    {
        return this[index];
    }

    internal PdfObject Get(int index)
    {
        return this[index];
    }

    internal PdfObject GetAt(int index)
    {
        return this[index];
    }

    internal PdfObject ElementAt(int index)
    {
        return this[index];
    }

    internal int ItemCount()
    {
        return Count;
    }

    // 024 PdfCrossTable's names: ᜃ adds an item, ᜂ reads one.
    internal void ᜃ(PdfObject item)
    {
        Add(item);
    }

    internal PdfObject ᜂ(int index)
    {
        return this[index];
    }
}
