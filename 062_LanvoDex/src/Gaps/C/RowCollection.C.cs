// The names the element groups (ContentNode2, ItemProcessor, TextFlowLayout) use for the row's element
// at a flat index: the row's indexer.
internal partial class RowCollection
{
    internal LayoutElement ElementAt(int index)
    {
        return this[index];
    }

    internal LayoutElement FlatItemAt(int index)
    {
        return this[index];
    }
}
