/// <summary>
/// Gives named read-only access to a ChunkDecoder. Bytes is its raw input, and Length returns its
/// ChunkStart rather than a count. The remaining properties index Chunks by CurrentChunk on every
/// get, so they describe whichever chunk is current at that moment.
/// </summary>
internal struct EntryView
{
    private ChunkDecoder decoder;

    internal EntryView(ChunkDecoder decoder)
    {
        this.decoder = decoder;
    }

    internal byte[] Bytes
    {
        get { return decoder.RawInput; }
    }

    internal int Length
    {
        get { return decoder.ChunkStart; }
    }

    internal int Index
    {
        get { return decoder.Chunks[decoder.CurrentChunk].xpb(); }
    }

    internal ushort Flags
    {
        get { return decoder.Chunks[decoder.CurrentChunk].xox(); }
    }

    internal short Priority
    {
        get { return decoder.Chunks[decoder.CurrentChunk].xoy(); }
    }

    internal int Weight
    {
        get { return decoder.Chunks[decoder.CurrentChunk].xpc(); }
    }

    internal bool IsEnabled
    {
        get { return decoder.Chunks[decoder.CurrentChunk].xoz(); }
    }

    internal bool IsHidden
    {
        get { return decoder.Chunks[decoder.CurrentChunk].xpa(); }
    }
}
