/// <summary>
/// Typed wrapper over PartCollection for ControlPacket records. IndexOf does not search: it passes
/// the record to AddPart and returns that call's result. The getter yields null for an element that
/// is not a ControlPacket, and the setter throws InvalidCastException for a value that is not a
/// DataRecord.
/// </summary>
class CellCollection : PartCollection
{
	#region Constructors
    public CellCollection(SheetStream book)
        : base(book)
    {

    }

    public int IndexOf(ControlPacket record)
    {
        return AddPart((DataRecord)record);
    }

    public void InsertAt(int index, ControlPacket record)
    {
        InsertPart(index, record);
    }
    #endregion

    public ControlPacket this[int index]
    {
        get
        {
            return nr(index) as ControlPacket;
        }
        set
        {
            nr(index, (DataRecord)value);
        }
    }
}
