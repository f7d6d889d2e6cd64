// The composite glyph's component list under the name its obfuscated caller uses (015 GlyfTable:
// GetElements2().aini(new CollectionItem(...)) adds, aini(i) reads; one overloaded name for Add and Item).
internal partial class ObjectCollection
{
    public void aini(CollectionItem item)
    {
        Add(item);
    }

    public CollectionItem aini(int index)
    {
        return Item(index);
    }
}
