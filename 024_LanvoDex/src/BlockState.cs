/*
 * Holds four unsigned counters, set to zero when constructed, and a Block3 array that stays null
 * until assigned.
 */
using System;

internal class BlockState
{
    public BlockState()
    {
        Start = End = Index = Total = 0;
    }

    public uint Start;
    public uint End;
    public uint Index;
    public uint Total;
    public Block3[] Items;
}
