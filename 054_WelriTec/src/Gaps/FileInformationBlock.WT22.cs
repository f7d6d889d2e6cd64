// The FIB's list-table pairs under the names WordBinaryDocument calls (MS-DOC FibRgFcLcb97 fcPlfLst/lcbPlfLst = FrameRecord.Slot73, fcPlfLfo/lcbPlfLfo = Slot74, fcSttbListNames = Slot90).
internal partial class FileInformationBlock
{
    internal int OleObjectsOffset()
    {
        return Clx.Slot73.int_0;
    }

    internal void SetOleObjectsOffset(int value)
    {
        Clx.Slot73.int_0 = value;
    }

    internal int OleObjectsLength()
    {
        return Clx.Slot73.int_1;
    }

    internal void SetOleObjectsLength(int value)
    {
        Clx.Slot73.int_1 = value;
    }

    internal void SetOleObjectsIndexOffset(int value)
    {
        Clx.Slot74.int_0 = value;
    }

    internal void SetOleObjectsIndexLength(int value)
    {
        Clx.Slot74.int_1 = value;
    }

    internal void SetOleObjectsDataOffset(int value)
    {
        Clx.Slot90.int_0 = value;
    }
}
