/// <summary>
/// A RecordBase list built with 22 whose ReadRecord reads each item as a BinaryRecord2, and whose
/// indexer casts items back.
/// </summary>
internal class RecordList : RecordBase
{
    internal RecordList() : base(22)
    {
    }

    internal BinaryRecord2 this[int index]
    {
        get
        {
            return (BinaryRecord2)this.dmv(index);
        }
    }

    protected override object ReadRecord(System.IO.BinaryReader reader)
    {
        return new BinaryRecord2(reader);
    }
}
