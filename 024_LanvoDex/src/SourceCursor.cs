/*
 * Holds a position in an ItemSequence together with the item at that position; MoveNext advances
 * Index and reloads Current from Source.osq.
 */
using System.Runtime.CompilerServices;

internal class SourceCursor
{
    public int Index;

    public ItemSequence Source;

    public int Current;

    public SourceCursor(ItemSequence source, int index, int current)
    {
        Source = source;
        Index = index;
        Current = current;
    }

    [SpecialName]
    public bool HasNext()
    {
        return Source.osr() <= Index;
    }

    public void MoveNext()
    {
        Index++;
        Current = Source.osq(Index);
    }
}
