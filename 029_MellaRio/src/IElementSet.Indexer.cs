// The element set's item by position: both implementers hold it as their indexer (the interface's GetItem is the
// indexer's getter under another name).
internal partial class ElementCollection2
{
    ElementBase IElementSet.GetItem(int index)
    {
        return this[index];
    }
}

internal partial class ItemCollection2
{
    ElementBase IElementSet.GetItem(int index)
    {
        return this[index];
    }
}
