// Written from its callers (DataStore.ReadBlockTrailer/SaveNode, DataBlock, BlockPage, BlockBuilder, RecordTable, ArchiveIndex):
// the trailer of a pst block (BLOCKTRAILER: cb, wSig, dwCRC, bid), laid out as its twin StreamEntry2
// (firstIndex, secondIndex, size, stream) of the other pst rendering.
internal class EntryLocation
{
    private readonly ushort firstIndex;

    private readonly ushort secondIndex;

    private readonly uint size;

    private readonly AddressPair owner;

    public EntryLocation(ushort firstIndex, ushort secondIndex, uint size, AddressPair owner)
    {
        this.firstIndex = firstIndex;
        this.secondIndex = secondIndex;
        this.size = size;
        this.owner = owner;
    }

    // The number of data bytes in the block (cb).
    public ushort FirstIndex()
    {
        return firstIndex;
    }

    // The block signature (wSig).
    public ushort SecondIndex()
    {
        return secondIndex;
    }

    // The CRC of the block data (dwCRC).
    public uint Size()
    {
        return size;
    }

    // The id of the block this trailer ends (bid).
    public AddressPair Owner()
    {
        return owner;
    }
}
