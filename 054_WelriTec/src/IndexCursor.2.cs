/*
 * Keeps a position in Source together with the value read there; MoveNext increments Index and
 * re-reads Current from Source, and IsAtEnd is true once Index reaches Source.ᜆ().
 */
using System;

internal class IndexCursor
{
    public int Index;
    public bn Source;
    public int Current;

    public IndexCursor(bn source, int index, int current)
    {
        Source = source;
        Index = index;
        Current = current;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAtEnd()
    {
        return Source.ᜆ() <= Index;
    }

    public void MoveNext()
    {
        Index++;
        Current = Source.ᜇ(Index);
    }
}
