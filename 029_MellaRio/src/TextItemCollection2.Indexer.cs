// The text run collection's Item(int) (the interface's default member): TextItemCollection2 holds it as its indexer.
internal partial class TextItemCollection2
{
    ISeriesFormat ITextRunCollection.Item(int index)
    {
        return this[index];
    }
}
