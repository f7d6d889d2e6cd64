// Written from its callers (NodeReader, NodeRecord, PstWriter, PacketHolder): the header of a pst heap page as the heap
// reader/writer sees it: its size in bytes (2 for a plain page, 66 for a page with the fill-level bitmap) and the offset
// of the page map it points at, read and set. PageSlot and NibbleArray implement it.
internal interface IMeasuredValue
{
    int Height();

    ushort PageMapOffset();

    void PageMapOffset(ushort value);
}
